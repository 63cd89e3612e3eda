using System;
using System.IO;
using System.Runtime.InteropServices;
using Display;
using Interop.Device;

namespace ShellInterop
{
    /// <summary>
    /// Shell and icon-handle imports shared by the icon code.
    /// </summary>
    public static class ShellMethods
    {
        /// <summary>
        /// Returns nonzero on success. An icon handle placed in entry.Handle belongs to the caller,
        /// who frees it with DestroyIcon.
        /// dwFileAttributes only count when ItemFlags.UseFileAttributes is set.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, FileAttributes dwFileAttributes, out ShellFileInfo psfi, uint cbFileInfo, ItemFlags uFlags);

        /// <summary>
        /// Fills up to nIcons handles of each size, starting at nIconIndex (a negative index is a
        /// resource id); the arrays are pointer-sized because icon handles are.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern uint ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
