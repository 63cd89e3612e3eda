/*
 * Drives real dialogs, processes and a WPF dispatcher. Answer clicks a modal dialog's OK or Cancel
 * from a timer, and CountBecomes polls how many explorer processes run. A compiled exe shows that
 * ForceExit ends its process at once, and a dispatcher thread times InvokeDelayed.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using DelayedDispatch;
using Microsoft.CSharp;
using ProcessExit;
using SystemDialogs;
using Xunit;

namespace CommonUtil.Tests
{
    public class DialogTests
    {
        // Shows a dialog and, once it is up, presses its OK (accept) or Cancel button.
        static T Answer<T>(bool ok, Func<T> show)
        {
            // Its ticks arrive through the message loop of this thread, which the modal dialog
            // pumps while show() blocks; the using disposes it once the dialog has closed.
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // Until a modal Form is open, the tick returns and the timer tries again 200
                    // ms later.
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (dialog == null)
                        return;
                    // Stopping before the click makes each call press a button at most once.
                    timer.Stop();
                    ((Button)(ok ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();
                };
                timer.Start();
                return show();
            }
        }

        [Fact]
        public void DialogsGiveTheChoiceOnOkAndNullOnCancel()
        {
            string dir = IconFileTests.NewFolder();
            string file = Path.Combine(dir, "a b.txt");
            File.WriteAllText(file, "x");
            // OK returns the chosen path, as a one-element array for the multi-file dialog; Cancel
            // returns null for all three dialogs.
            Assert.Equal(file, Answer(true, () => DialogHelper.ShowOpenFileDialog(file)));
            Assert.Null(Answer(false, () => DialogHelper.ShowOpenFileDialog(file)));
            Assert.Equal(new[] { file }, Answer(true, () => DialogHelper.ShowMultiFileDialog(file)));
            Assert.Null(Answer(false, () => DialogHelper.ShowMultiFileDialog(file)));
            Assert.Equal(dir, Answer(true, () => DialogHelper.ShowFolderDialog(dir)));
            Assert.Null(Answer(false, () => DialogHelper.ShowFolderDialog(dir)));
        }

        static bool CountBecomes(int count)
        {
            // Checks up to 50 times with a 100 ms sleep after each miss, about five seconds in
            // all, and answers false when the count never matches.
            for (int i = 0; i < 50; i++, Thread.Sleep(100))
                if (Process.GetProcessesByName("explorer").Length == count)
                    return true;
            return false;
        }

        // "explorer" is stubs/explorer, which the test command puts on the PATH.
        [Fact]
        public void OpenPathStartsExplorerAndKillNamedProcessEndsIt()
        {
            string file = Path.Combine(IconFileTests.NewFolder(), "a b.txt");
            File.WriteAllText(file, "x");
            int running = Process.GetProcessesByName("explorer").Length;
            Assert.False(DialogHelper.OpenPath(file + ".missing"));
            Assert.True(DialogHelper.OpenPath(file));
            Assert.True(CountBecomes(running + 1));
            // KillNamedProcess must bring the count back to the value taken before OpenPath.
            DialogHelper.KillNamedProcess();
            Assert.True(CountBecomes(running));
        }

        [Fact]
        public void ForceExitEndsTheProcessAtOnce()
        {
            string library = typeof(AppTerminator).Assembly.Location;
            string exe = Path.Combine(IconFileTests.NewFolder(), "exit.exe");
            CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { library }, exe) { GenerateExecutable = true },
                "class P { static int Main() { ProcessExit.AppTerminator.ForceExit(); System.Console.Write(\"after\"); return 3; } }");
            Assert.False(built.Errors.HasErrors);
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            // MONO_PATH points the child at the folder of the library it references, so it can
            // load AppTerminator.
            start.EnvironmentVariables["MONO_PATH"] = Path.GetDirectoryName(library);
            using (Process child = Process.Start(start))
            {
                // Empty output and exit code 0 rather than 3 show that ForceExit ended the process
                // before the write and before Main could return; reading to the end before waiting
                // keeps a full pipe from stalling the child.
                Assert.Equal("", child.StandardOutput.ReadToEnd());
                Assert.True(child.WaitForExit(30000));
                Assert.Equal(0, child.ExitCode);
            }
        }

        [Fact]
        public void DelayedDispatcherRunsTheActionLaterOnTheCallersDispatcher()
        {
            int caller = 0, ranOn = 0;
            long returnedAt = -1, ranAt = -1;
            var clock = Stopwatch.StartNew();
            // IsBackground keeps a hung dispatcher from holding the test process open, and the
            // 10-second Join limit fails the test instead.
            var thread = new Thread(() =>
            {
                caller = Thread.CurrentThread.ManagedThreadId;
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                DelayedDispatcher.InvokeDelayed(() =>
                {
                    ranOn = Thread.CurrentThread.ManagedThreadId;
                    ranAt = clock.ElapsedMilliseconds;
                    // Shutting the dispatcher down ends Dispatcher.Run, which lets the thread
                    // finish and Join return.
                    dispatcher.InvokeShutdown();
                }, 300);
                // Taken before Dispatcher.Run starts, so a value under 300 shows InvokeDelayed
                // returned without waiting out the delay.
                returnedAt = clock.ElapsedMilliseconds;
                Dispatcher.Run();
            }) { IsBackground = true };
            thread.Start();
            Assert.True(thread.Join(10000));
            Assert.Equal(caller, ranOn);
            Assert.InRange(returnedAt, 0, 299);
            Assert.InRange(ranAt, 300, 10000);
        }
    }
}
