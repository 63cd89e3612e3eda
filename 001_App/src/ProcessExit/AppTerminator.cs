/*
 * Ends the process with exit code 0. If Environment.Exit throws SecurityException, it kills the
 * current process instead, ignoring an InvalidOperationException from Kill.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ProcessExit
{
    public class AppTerminator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ForceExit()
        {
            try
            {
                Environment.Exit(0);
            }
            catch (System.Security.SecurityException)
            {
            }
            try
            {
                Process.GetCurrentProcess().Kill();
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
