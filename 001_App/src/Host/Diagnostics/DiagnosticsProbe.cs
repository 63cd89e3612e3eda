using System.Diagnostics;

namespace Host.Diagnostics
{
    public static class DiagnosticsProbe
    {
        /// <summary>
        /// True while a debugger is attached to the process, the diagnostic session in which
        /// output is kept readable (JsonHelper then writes indented JSON).
        /// </summary>
        public static bool IsSuppressed()
        {
            return Debugger.IsAttached;
        }
    }
}
