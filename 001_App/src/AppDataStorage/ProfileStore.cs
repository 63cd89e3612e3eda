/*
 * Stores and reads a name-and-code pair kept as INI values through the Win32 profile-string calls,
 * either in a file under a drive's root, chosen by drive letter, or in a file inside a given
 * folder. Malformed stored values give null rather than an exception. When no usable stored pair
 * exists, the pair comes from SHGetFileInfo, whose DisplayName and IconIndex become Name and Code.
 * ResolveEntry prefers a stored pipe-delimited pair whose named file exists, and GetCachedEntry
 * keeps the shell pair for the app data folder.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using KeyTypes;
using ShellIcons;
using Display;
using Interop.Device;
using static NativeMethods.Win32Methods;
using static ShellInterop.ShellMethods;
using static FileAssociations.DriveHelper;
using static KeyTypes.NameAndCode;
using static AppStorage.AppPaths;
using static Strings2.StringTable;

namespace AppDataStorage
{
    public class ProfileStore
    {
        /// <summary>
        /// Set on the first GetCachedEntry call and never cleared afterwards, so every later save
        /// reuses that first shell lookup.
        /// </summary>
        private static KeyTypes.NameAndCode? cachedEntry;
        /// <summary>
        /// Creates the data folder beside the executable when it is absent, and returns an existing
        /// folder without touching its attributes. Permission failures are rethrown unchanged, and
        /// any other failure is wrapped in ApplicationException with the cause as its inner
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetOrCreateHiddenDirectory()
        {
            string dataDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DataSubfolderName);
			if (!Directory.Exists(dataDirectory)) {
				try {
					// 创建的文件夹有隐藏属性                    
					Directory.CreateDirectory(dataDirectory).Attributes |= FileAttributes.Hidden;
				}
				catch (UnauthorizedAccessException) {
					throw;
				}
				catch (Exception ex) {
					throw new ApplicationException(GetString(7834), ex);
				}
			}
			return dataDirectory;
        }

        /// <summary>
        /// Returns false when the drive's INI file is missing; errors from File.Delete still
        /// propagate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DeleteProfile(char driveLetter)
        {
            string iniPath = Path.Combine(driveLetter + GetString(7888), GetString(7896));
			if (!File.Exists(iniPath))
				return false;
			File.Delete(iniPath);
			return true;
        }

        /// <summary>
        /// Writes text as given under the section and key that ReadProfileEntry reads, so only
        /// "name,code" text reads back as an entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveEntry(char driveLetter, string text)
        {
            string iniPath = Path.Combine(driveLetter + GetString(7888), GetString(7896));
            WritePrivateProfileString(GetString(7922), GetString(7940), text, iniPath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static KeyTypes.NameAndCode? ReadProfileEntry(char driveLetter)
        {
            KeyTypes.NameAndCode? expectedInfo = null;

            string iniPath = Path.Combine(driveLetter + GetString(7888), GetString(7896));
            if (!File.Exists(iniPath))
                return expectedInfo;
            // The call copies at most nCount - 1 characters, so longer values arrive truncated. It
            // returns the count copied, so a missing key, which gets the "" default, returns 0 and
            // skips parsing.
            const int nCount = 256;
            StringBuilder buffer = new StringBuilder(nCount);
            if (GetPrivateProfileString(GetString(7922), GetString(7940), "", buffer, nCount, iniPath) > 0)
            {
                // Exactly one comma is needed: "Drive,3" gives Name "Drive" and Code 3, while a
                // name containing a comma makes three parts and the result is null.
                string[] parts = buffer.ToString().Split(',');
                if (parts.Length == 2)
                {
                    string text = parts[0];
                    try
                    {
                        // A non-numeric or out-of-range code throws here, and the empty catch
                        // leaves the result null.
                        int num = Convert.ToInt32(parts[1]);
                        expectedInfo = new KeyTypes.NameAndCode
                        {
                            Name = text,
                            Code = num
                        };
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return expectedInfo;
        }

        /// <summary>
        /// Uses the same comma parsing on the INI file inside folderPath. No existence check is
        /// made, because a missing file makes the call return 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static KeyTypes.NameAndCode? ReadEntryFromFolder(string folderPath)
        {
            KeyTypes.NameAndCode? expectedInfo = null;

            string iniPath = Path.Combine(folderPath, GetString(7952));
            const int nCount = 256;
            StringBuilder buffer = new StringBuilder(nCount);
            if (GetPrivateProfileString(GetString(7978), GetString(8012), "", buffer, nCount, iniPath) > 0)
            {
                string[] parts = buffer.ToString().Split(',');
                if (parts.Length == 2)
                {
                    string text = parts[0];
                    try
                    {
                        int num = Convert.ToInt32(parts[1]);
                        expectedInfo = new KeyTypes.NameAndCode
                        {
                            Name = text,
                            Code = num
                        };
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return expectedInfo;
        }

        /// <summary>
        /// Formats the cached app-data shell entry into the key that ReadPipeDelimitedEntry and
        /// ClearEntryFromFolder use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveEntryToFolder(string folderPath)
        {
            string iniPath = Path.Combine(folderPath, GetString(7952));
            KeyTypes.NameAndCode entry = GetCachedEntry();
            WritePrivateProfileString(GetString(7978), GetString(8040), string.Format(GetString(3758), entry.Name, entry.Code), iniPath);
        }

        /// <summary>
        /// A null value makes WritePrivateProfileString remove the key and keep the rest of the
        /// section.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearEntryFromFolder(string folderPath)
        {
            string iniPath = Path.Combine(folderPath, GetString(7952));
            WritePrivateProfileString(GetString(7978), GetString(8040), null, iniPath);
        }

        /// <summary>
        /// Stores the folder's own resolved entry: a valid stored pair is rewritten, and otherwise
        /// the shell's answer is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveResolvedEntry(string folderPath)
        {
            string iniPath = Path.Combine(folderPath, GetString(7952));
            KeyTypes.NameAndCode entry = ResolveEntry(folderPath);
            WritePrivateProfileString(GetString(7978), GetString(8040), string.Format(GetString(3758), entry.Name, entry.Code), iniPath);
        }

        /// <summary>
        /// Splits on '|': "icon.ico|0" gives Name "icon.ico" and Code 0. A bad code returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static KeyTypes.NameAndCode? ReadPipeDelimitedEntry(string folderPath)
        {
            KeyTypes.NameAndCode? expectedInfo = null;

            string iniPath = Path.Combine(folderPath, GetString(7952));
            const int nCount = 256;
            StringBuilder buffer = new StringBuilder(nCount);
            if (GetPrivateProfileString(GetString(7978), GetString(8040), "", buffer, nCount, iniPath) > 0)
            {
                string[] parts = buffer.ToString().Split('|');
                if (parts.Length == 2)
                {
                    string text = parts[0];
                    try
                    {
                        int num = Convert.ToInt32(parts[1]);
                        expectedInfo = new KeyTypes.NameAndCode
                        {
                            Name = text,
                            Code = num
                        };
                    }
                    catch
                    {
                        return null;
                    }

                    return expectedInfo;
                }
            }

            return expectedInfo;
        }

        /// <summary>
        /// .Value cannot fail after the fill, because ReadNativeEntry always returns a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static KeyTypes.NameAndCode GetCachedEntry()
        {
			if (!cachedEntry.HasValue)
			{
				 cachedEntry = ReadNativeEntry(AppDataFolder);
			}
			return cachedEntry.Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static KeyTypes.NameAndCode ReadNativeEntry(string folderPath)
        {
            // The call's return value is not checked.
            SHGetFileInfo(folderPath, 0, out ShellFileInfo entry, (uint) Marshal.SizeOf(typeof(ShellFileInfo)), ItemFlags.IconLocation);
            return new KeyTypes.NameAndCode
            {
                Name = entry.DisplayName,
                Code = entry.IconIndex
            };
        }

        /// <summary>
        /// Falls back to the shell whenever the stored pair is missing, malformed, or names a file
        /// that cannot be found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static KeyTypes.NameAndCode ResolveEntry(string folderPath)
        {
            KeyTypes.NameAndCode? info = ReadPipeDelimitedEntry(folderPath);
            if (EntryFileExists(info, folderPath))
            {
                return info!.Value;
            }

            return ReadNativeEntry(folderPath);
        }

        /// <summary>
        /// Name is checked as given first, which covers absolute paths and paths relative to the
        /// current directory, and then relative to folderPath. For Name "a.ico" in folder "D:\X",
        /// the second check is "D:\X\a.ico".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool EntryFileExists(KeyTypes.NameAndCode? info, string folderPath)
        {
            var result = info.HasValue;

            if (result)
            {
                var fullIconPath = info!.Value.Name;

                result = File.Exists(fullIconPath);
                if (!result)
                {
                    result = File.Exists(Path.Combine(folderPath, fullIconPath));
                }
            }
            
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static KeyTypes.NameAndCode RefreshEntry(char driveLetter)
        {
            // Runs before the shell query so the returned entry reflects the drive after clearing.
            ClearDriveIcon(driveLetter);
            return GetEntryForLetter(driveLetter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static KeyTypes.NameAndCode GetEntryForLetter(char driveLetter)
        {
            return ReadNativeEntry(ShellIconProvider.FormatDriveLetter(driveLetter));
        }
    }
}
