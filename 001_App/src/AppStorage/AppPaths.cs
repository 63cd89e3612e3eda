/*
 * Resolves the application's locations once, when the class is first used: a per-user folder under
 * the roaming ApplicationData folder, a data subfolder inside it, and a config path beside the
 * executable. Any missing folders are then created.
 */
using Strings2;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace AppStorage
{
    public class AppPaths
    {
        /// <summary>
        /// 工作目录
        /// </summary>
        public static string ConfigFilePath = StringTable.GetString(4104);

        public static string SettingsFileName = StringTable.GetString(4124);

        public static string ErrorLogName = StringTable.GetString(4160);

        public static readonly string AppDataFolder;

        internal static readonly string DataSubfolderName;

        public static readonly string DataFolder;

        [MethodImpl(MethodImplOptions.NoInlining)]
		static AppPaths()
		{
			DataSubfolderName = StringTable.GetString(4192);
			AppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.GetString(3672));
			DataFolder = Path.Combine(AppDataFolder, DataSubfolderName);
			// Field initializers have already run, so ConfigFilePath holds the bare name from
			// StringTable and becomes a path under the base directory.
			ConfigFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFilePath);
			if (!Directory.Exists(DataFolder))
			{
				Directory.CreateDirectory(DataFolder);
			}
			if (!Directory.Exists(AppDataFolder))
			{
				Directory.CreateDirectory(AppDataFolder);
			}
		}
	}
}
