using System;
using System.IO;
using AppStorage;
using DateTimeExtensions;
using Storage2;

namespace Storage3
{
    /// <summary>
    /// Named values kept as files in the data folder through StorageGateway.
    /// </summary>
    public static class DriveFileCopier
    {
        private const string TimestampName = "NetworkTimestamp";

        /// <summary>
        /// Writes value to the file name in the data folder; encrypt as StorageGateway.Save's flag.
        /// </summary>
        public static void StoreValue(string name, string value, bool encrypt)
        {
            StorageGateway.Save(value, Path.Combine(AppPaths.DataFolder, name), encrypt);
        }

        /// <summary>
        /// Keeps the last network time, as Unix seconds text, encrypted.
        /// </summary>
        public static void SetStoredTimestamp(string seconds)
        {
            StoreValue(TimestampName, seconds, true);
        }

        /// <summary>
        /// The stored network time, or DateTime.MinValue when none is stored.
        /// </summary>
        public static DateTime GetStoredTimestamp()
        {
            string path = Path.Combine(AppPaths.DataFolder, TimestampName);
            long seconds;
            if (!File.Exists(path) || !long.TryParse(StorageGateway.Load<string>(path, true), out seconds))
            {
                return DateTime.MinValue;
            }
            return UnixTimeExtensions.FromUnixSeconds(seconds);
        }
    }
}
