/*
 * Gets Windows shell icons and file type names for files, folders, drives and file extensions. The
 * WithIndex getters build SHGetFileInfo flags for icon size and query mode and hand them to
 * QueryShellIcon. QueryShellIcon copies the returned icon into a managed Icon, frees the native
 * handle, and reports the shell icon index, or a negative sentinel when the shell returned
 * nothing. GetRegisteredIcon and GetShellIcon instead pick an icon library path and index and
 * extract the icon with ExtractIconEx. GetFileIcon, GetDirectoryIcon, GetSystemDirectoryIcon and
 * GetDriveLetterIcon call their WithIndex counterparts and drop the index.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;

namespace ShellIcons {
    public  class ShellIconProvider
    {
        /// <summary>
        /// Negative sentinels are stored in the out index when no shell index is available; each
        /// kind of item has its own value so callers can tell which fallback applied.
        /// </summary>
        public static readonly long NoIconIndex = -2L;
        public static readonly long DirectoryIconIndex = -4L;
        public static readonly long CharIconIndex = -8L;
        /// <summary>
        /// Reported by GetFileIconWithIndex for names ending in the executable suffix when the
        /// shell gives no index.
        /// </summary>
        public static readonly long ExecutableIconIndex = -16L;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Icon QueryShellIcon(string pszPath, FileAttributes type, Display.ItemFlags uFlags, out long iconIndex)
        {
            // The index is preset from the attribute so that a failed query still reports a
            // type-specific sentinel: -4 for directories, -2 otherwise.
            if (type == FileAttributes.Directory)
            {
                iconIndex = DirectoryIconIndex;
            }
            else
            {
                iconIndex = NoIconIndex;
            }

            Interop.Device.ShellFileInfo FileInformationObject = new Interop.Device.ShellFileInfo();

            int Result = (int)ShellInterop.ShellMethods.SHGetFileInfo(pszPath, type, out FileInformationObject, (uint)Marshal.SizeOf(FileInformationObject), uFlags);

            Icon icon = null;
            // A result above zero means the shell filled the structure; otherwise icon stays null
            // and the preset sentinel is returned.
            if (Result > 0)
            {
                // Clone makes a copy so the returned Icon stays usable after the native handle is
                // destroyed just below.
                icon = Icon.FromHandle(FileInformationObject.Handle).Clone() as Icon;
                iconIndex = FileInformationObject.IconIndex;
            }
            // DestroyIcon runs whether or not the query succeeded, on whatever handle the
            // structure holds.
            ShellInterop.ShellMethods.DestroyIcon(FileInformationObject.Handle);
            return icon;
        }


        /// <summary>
        /// Get the icon associated with a file
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetAssociatedIcon(string path)
        {
            return Icon.ExtractAssociatedIcon(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetFileIcon(string path, bool useSmallIcon = false)
        {
            long iconIndex;
          return  GetFileIconWithIndex(path, useSmallIcon, out iconIndex);
        }

        /// <summary>
        /// Get Specific file type icon(Normal file)
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="useSmallIcon">Request the small icon</param>
        /// <param name="iconIndex">Icon index</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetFileIconWithIndex(string path, bool useSmallIcon, out long iconIndex)
        {
            // The index is preset before the empty check, so null or empty paths return null with
            // index -2.
            iconIndex = NoIconIndex;
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            Display.ItemFlags uFlags = Display.ItemFlags.Icon | Display.ItemFlags.ShellIconSize;

            if (useSmallIcon)
            {
                uFlags |= Display.ItemFlags.SmallIcon;
            }
            else
            {
                uFlags |= Display.ItemFlags.LargeIcon;
            }

            // FileInfo is used only for its Name, the last path segment, so folder names in the
            // path play no part in the suffix test.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
            // The name is upper-cased before it is compared with the suffix from the string table.
            // Matching names add ExeType and every other name adds UseFileAttributes; the query
            // always passes FileAttributes.Normal.
            if (fileInfo.Name.ToUpper().EndsWith(Strings2.StringTable.GetString(11430)))
            {
                uFlags |= Display.ItemFlags.ExeType;
            }
            else
            {
                //normal file
                uFlags |= Display.ItemFlags.UseFileAttributes;
            }

            Icon icon = QueryShellIcon(path, FileAttributes.Normal, uFlags, out iconIndex);

            // If the shell gave no index and the name ends in that suffix, the index becomes -16
            // instead of -2; the returned icon may still be null.
            if (iconIndex == NoIconIndex)
            {
                if (fileInfo.Name.ToUpper().EndsWith(Strings2.StringTable.GetString(11430)))
                {
                    iconIndex = ExecutableIconIndex;
                }
            }

            return icon;
        }

        /// <summary>
        /// Get folder icon (Normal)
        /// </summary>
        /// <param name="useSmallIcon">Request the small icon</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetSystemDirectoryIcon(bool useSmallIcon)
        {
            long iconIndex;
            return GetSystemDirectoryIconWithIndex(useSmallIcon, out iconIndex);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetDirectoryIcon(string folderPath, bool useSmallIcon)
        {
            long iconIndex;
            return GetDirectoryIconWithIndex(folderPath, useSmallIcon, out iconIndex);
        }
        /// <summary>
        /// Get folder icon (Normal)
        /// </summary>
        /// <param name="useSmallIcon">Request the small icon</param>
        /// <param name="iconIndex">Icon index</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetSystemDirectoryIconWithIndex(bool useSmallIcon, out long iconIndex)
        {
            // Environment.SystemDirectory serves as the sample folder whose icon is returned.
            return GetDirectoryIconWithIndex(Environment.SystemDirectory, useSmallIcon, out iconIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetDirectoryIconWithIndex(string folderPath, bool useSmallIcon, out long iconIndex)
        {
            // Preset to -4 so that an empty path returns null with the directory sentinel.
            iconIndex = DirectoryIconIndex;
            if (string.IsNullOrEmpty(folderPath))
            {
                return null;
            }
            Display.ItemFlags uFlags = Display.ItemFlags.Icon | Display.ItemFlags.ShellIconSize;

            if (useSmallIcon)
            {
                uFlags |= Display.ItemFlags.SmallIcon;
            }
            else
            {
                uFlags |= Display.ItemFlags.LargeIcon;
            }

            // Unlike the file and drive queries, UseFileAttributes is not set here, and
            // FileAttributes.Directory makes QueryShellIcon keep -4 when the call fails.
            return QueryShellIcon(folderPath, FileAttributes.Directory,
                             uFlags,
                             out iconIndex);
        }

        /// <summary>
        /// Get Drive icon
        /// </summary>
        /// <param name="useSmallIcon">Request the small icon</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetDriveLetterIcon(char drive, bool useSmallIcon)
        {
            long iconIndex;
            return GetDriveIconWithIndex(drive, useSmallIcon, out iconIndex);
        }
        /// <summary>
        /// Check letter
        /// </summary>
        /// <param name="letter"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatDriveLetter(char letter)
        {
            // Only ASCII letters pass; any other character, digits included, throws a plain
            // Exception with a message from the string table.
            if (!((letter >= 'a' && letter <= 'z') || (letter >= 'A' && letter <= 'Z')))
            {
                throw new Exception(Strings2.StringTable.GetString(11442));
            }

            // Example: 'c' gives "C" followed by the suffix from the string table;
            // GetDriveIconWithIndex builds the same string inline.
            return letter.ToString().ToUpper() + Strings2.StringTable.GetString(7888);
        }

        /// <summary>
        /// Get Drive icon
        /// </summary>
        /// <param name="useSmallIcon">Request the small icon</param>
        /// <param name="iconIndex">Icon index</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetDriveIconWithIndex(char drive, bool useSmallIcon, out long iconIndex)
        {
            iconIndex = CharIconIndex;
            // Unlike FormatDriveLetter, a non-letter returns null with index -8 instead of
            // throwing.
            if (!((drive >= 'a' && drive <= 'z') || (drive >= 'A' && drive <= 'Z')))
            {
                return null;
            }
            string path = drive.ToString().ToUpper() + Strings2.StringTable.GetString(7888);

            // For drives, UseFileAttributes is always set alongside the icon and shell-size flags.
            Display.ItemFlags uFlags = Display.ItemFlags.UseFileAttributes | Display.ItemFlags.Icon | Display.ItemFlags.ShellIconSize;

            if (useSmallIcon)
            {
                uFlags |= Display.ItemFlags.SmallIcon;
            }
            else
            {
                uFlags |= Display.ItemFlags.LargeIcon;
            }

            Icon icon = QueryShellIcon(path, FileAttributes.Normal,
                                          uFlags,
                                          out iconIndex);

            // A failed query reports -8 here rather than the -2 set by QueryShellIcon.
            if (iconIndex == NoIconIndex)
            {
                iconIndex = CharIconIndex;
            }

            return icon;
        }

        /// <summary>
        /// Get the icon registered for a file extension
        /// </summary>
        /// <param name="fName">File name or extension</param>
        /// <param name="useLargeIcon">Use the large icon</param>
        /// <returns>Icon image</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetRegisteredIcon(string fName, bool useLargeIcon = true)
        {
            if (fName == null || fName.Equals(string.Empty))
            {
                return null;
            }

            Microsoft.Win32.RegistryKey regKey = null;
            string key = null;
            string val = null;
            // Prefix for the fallback icon library paths: the system directory plus a suffix from
            // the string table.
            string systemDirectory = Environment.SystemDirectory + Strings2.StringTable.GetString(6652);
            // Only names starting with a dot go through the registry: the extension key's value
            // names a class, and a subkey of that class supplies an icon location. Any other input
            // gets a fixed default from the system directory.
            if (fName[0] == '.')
            {
                regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(fName);
                if (regKey != null)
                {
                    key = regKey.GetValue(Strings2.StringTable.GetString(2769)) as string;
                    regKey.Close();
                    // When the extension key lacks that value, key is null and the subkey name
                    // becomes just the table suffix.
                    regKey = Microsoft.Win32.Registry.ClassesRoot
                        .OpenSubKey(key + Strings2.StringTable.GetString(10572));
                    if (regKey != null)
                    {
                        val = regKey.GetValue(Strings2.StringTable.GetString(2769)) as string;
                        regKey.Close();
                    }
                }
                // A missing extension key, class key or value all end here with the same fixed
                // default.
                if (val == null)
                {
                    val = systemDirectory + Strings2.StringTable.GetString(11470);
                }
            }
            else
            {
                val = systemDirectory + Strings2.StringTable.GetString(11500);
            }
            // The location must split on commas into exactly two parts, library path and index;
            // for example "a,b,3" gives three parts and is replaced by the fixed library and
            // index.
            string[] parts = val.Split(',');
            if (parts.Length != 2)
            {
                parts = new string[] { systemDirectory + Strings2.StringTable.GetString(10808), Strings2.StringTable.GetString(6752) };
            }
            Icon icon = null;
            // If parsing the index or building the icon throws, the catch repeats the extraction
            // with the fixed library; an exception there is not caught and reaches the caller.
            try
            {
                IntPtr[] largeIcon = new IntPtr[1];
                IntPtr[] smallIcon = new IntPtr[1];
                // One large and one small handle are extracted; only the requested one is cloned,
                // and both are destroyed afterwards.
                ShellInterop.ShellMethods.ExtractIconEx(parts[0], int.Parse(parts[1]), largeIcon, smallIcon, 1);
                icon = Icon.FromHandle(useLargeIcon ? largeIcon[0] : smallIcon[0]).Clone() as Icon;
                ShellInterop.ShellMethods.DestroyIcon(largeIcon[0]);
                ShellInterop.ShellMethods.DestroyIcon(smallIcon[0]);
            }
            catch
            {
                parts = new string[] { systemDirectory + Strings2.StringTable.GetString(10808), Strings2.StringTable.GetString(6752) };

                IntPtr[] largeIcon = new IntPtr[1];
                IntPtr[] smallIcon = new IntPtr[1];
                ShellInterop.ShellMethods.ExtractIconEx(parts[0], int.Parse(parts[1]), largeIcon, smallIcon, 1);
                icon = Icon.FromHandle(useLargeIcon ? largeIcon[0] : smallIcon[0]).Clone() as Icon;
                ShellInterop.ShellMethods.DestroyIcon(largeIcon[0]);
                ShellInterop.ShellMethods.DestroyIcon(smallIcon[0]);
            }
            return icon;
        }

        /// <summary>
        /// Get System icon
        /// </summary>
        /// <param name="iconOrdinal">Icon index in the default icon library</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Icon GetShellIcon(int iconOrdinal)
        {
            string systemDirectory = Environment.SystemDirectory + Strings2.StringTable.GetString(6652);
            // The ordinal is turned into text and parsed back, as in GetRegisteredIcon; the
            // library is always the fixed one from the system directory.
            string[] parts = new string[] { systemDirectory + Strings2.StringTable.GetString(10808), iconOrdinal.ToString() };
            IntPtr[] largeIcon = new IntPtr[1];
            IntPtr[] smallIcon = new IntPtr[1];
            ShellInterop.ShellMethods.ExtractIconEx(parts[0], int.Parse(parts[1]), largeIcon, smallIcon, 1);
            // Only the small icon is returned; the large one is extracted only to be destroyed.
            Icon icon = Icon.FromHandle(smallIcon[0]).Clone() as Icon;
            ShellInterop.ShellMethods.DestroyIcon(largeIcon[0]);
            ShellInterop.ShellMethods.DestroyIcon(smallIcon[0]);
            return icon;
        }

        /// <summary>
        ///   Get file type
        /// </summary>
        /// <param name="ext">ext like .html .txt</param>
        /// <returns>file type</returns>	
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileTypeName(string ext)
        {
            Microsoft.Win32.RegistryKey regKey = null;
            Microsoft.Win32.RegistryKey fileExtKey = null;
            // This table string is returned when the extension key names a class whose key is
            // missing.
            string ret = Strings2.StringTable.GetString(632);
            try
            {
                regKey = Microsoft.Win32.Registry.ClassesRoot;
                fileExtKey = regKey.OpenSubKey(ext);// ".html" etc
                // The value is read with ext as its default, so an absent value compares equal to
                // ext and falls to the else branch, as does an extension whose value is its own
                // name.
                if (fileExtKey != null
                    && (string)fileExtKey.GetValue(Strings2.StringTable.GetString(2769), ext) != ext)
                {
                    using (Microsoft.Win32.RegistryKey classKey = regKey.OpenSubKey((string)fileExtKey.GetValue(Strings2.StringTable.GetString(2769), ext)))
                    {
                        if (classKey != null)
                        {
                            // If the class key has no such value, ret becomes null.
                            ret = (string)classKey.GetValue(Strings2.StringTable.GetString(2769));
                        }
                    }
                }
                else
                {
                    // Builds a name from the text after the last dot, upper-cased, plus a table
                    // suffix. For example ".abc" gives "ABC" plus the suffix, and a string with no
                    // dot is used whole because LastIndexOf returns -1.
                    ret = ext.Substring(ext.LastIndexOf('.') + 1).ToUpper() + Strings2.StringTable.GetString(11530);
                }
                return ret;
            }
            finally
            {
                // Both keys are closed whether the method returns or throws; regKey here is the
                // ClassesRoot key itself.
                if (fileExtKey != null)
                {
                    fileExtKey.Close();
                }
                if (regKey != null)
                {
                    regKey.Close();
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDisplayName(string ext)
        {
            // The query passes FileAttributes.Normal with UseFileAttributes, and QueryDisplayName
            // returns only the type name from the result.
            string displayName = QueryDisplayName(ext, FileAttributes.Normal,
                Display.ItemFlags.UseFileAttributes | Display.ItemFlags.DisplayName | Display.ItemFlags.TypeName);
            if (string.IsNullOrEmpty(displayName))
            {
                return "";
            }

            // Null or empty results become an empty string; anything else is trimmed.
            return displayName.Trim();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string QueryDisplayName(string path, FileAttributes fileAttribute, Display.ItemFlags flags)
        {
            try
            {
                // Every failure, whether a zero result or an exception, comes back as an empty
                // string, so callers cannot tell them apart.
                Interop.Device.ShellFileInfo shfi = new Interop.Device.ShellFileInfo();
                if ((int)ShellInterop.ShellMethods.SHGetFileInfo(path, fileAttribute,
                                                              out shfi, 0,
                                                              flags) > 0)
                {
                    return shfi.TypeName;
                }
                return "";
            }
            catch
            {
                return "";
            }
        }
    }
}
