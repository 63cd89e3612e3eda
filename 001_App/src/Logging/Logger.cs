using System;
using System.IO;
using AppStorage;
using FileIO;

namespace Logging
{
    /// <summary>
    /// Appends one line per entry to AppPaths.ErrorLogName in the application data folder.
    /// </summary>
    public class Logger
    {
        private static readonly object syncRoot = new object();

        public static void LogException(Exception exception, object context)
        {
            // The context, when given, follows the exception on the same entry.
            Write("ERROR", context == null ? Convert.ToString(exception) : exception + " | " + context);
        }

        public static void LogDebug(string message)
        {
            Write("DEBUG", message);
        }

        private static void Write(string level, string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + text;
            lock (syncRoot)
            {
                FileHelper.WriteLine(Path.Combine(AppPaths.AppDataFolder, AppPaths.ErrorLogName), line, true);
            }
        }
    }
}
