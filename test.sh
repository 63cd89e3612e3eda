#!/usr/bin/env bash
# Builds the library, the example and the tests, then runs the tests under Mono
# (a fresh HOME per run, a virtual X display for Windows Forms).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build CommonUtil.sln -nologo -v q
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net48*' | head -n 1)
work=$(mktemp -d)
trap 'rm -rf "$work"' EXIT
out=tests/CommonUtil.Tests/bin/Debug/net48
set +e
(cd "$work" && PATH="$OLDPWD/stubs:$PATH" HOME="$work" XDG_CONFIG_HOME="$work/.config" xvfb-run -a mono "$runner" "$OLDPWD/$out/CommonUtil.Tests.dll" -noshadow -parallel none) | tee "$work/log.txt"
rc=${PIPESTATUS[0]}
set -e
# The runner's summary: "=== TEST EXECUTION SUMMARY ===" then "<asm>  Total: N, Errors: E, Failed: F, Skipped: S, ..."
line=$(grep -E 'Total: [0-9]+' "$work/log.txt" | tail -n 1 || true)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line"); failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line"); skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
[ -n "$line" ] || { total=0; failed=0; errors=1; skipped=0; }
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$errors" -eq 0 ] && [ "$total" -gt 0 ]
