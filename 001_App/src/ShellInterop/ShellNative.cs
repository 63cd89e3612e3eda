/*
 * Shared shell interop for VistaOpenFileDialog: P/Invoke imports that turn a path into a shell
 * item and find the active window, plus the display-name and option enums passed to the dialog's
 * COM calls. These values go to native code unchanged, so they must stay equal to the Windows
 * constants.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace ShellInterop
{
    public static partial class ShellNative
    {
        #region 常量、类型定义

        /// <summary>
        /// Both strings marshal as wide-character pointers whatever the struct's CharSet is.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct NameValuePair
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string Name;

            [MarshalAs(UnmanagedType.LPWStr)]
            internal string Value;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="name">名称</param>
            /// <param name="value">值</param>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal NameValuePair(string name, string value)
            {
                this.Name = name;
                this.Value = value;
            }
        }

        /// <summary>
        /// 组件修饰符
        /// </summary>
        //Flags :仅在该枚举将用作按位标志集合时才应用该特性。
        [Flags]
        internal enum ShellItemFlags : int
        {
            /// <summary>
            /// 组件应为不可见
            /// </summary>
            Hidden = 0x80000,
        }

        internal enum VerticalPosition : int
        {
            Bottom = 0,
            Top = 1,
        }

        /// <summary>
        /// 获取显示信息的方式
        /// </summary>
        public enum ShellItemDisplayType : int
        {
            Normal = 0,
            /// <summary>
            /// GetItemPath uses this value; like FileSystemPath, it is the signed int form of a
            /// native constant with the high bit set.
            /// </summary>
            DesktopAbsoluteParsing = -2147319808,
            /// <summary>
            /// SIGDN_FILESYSPATH, bit pattern 0x80058000: the item's file-system path.
            /// </summary>
            FileSystemPath = -2147123200,
        }

        /// <summary>
        /// FILEOPENDIALOGOPTIONS (FOS_*) handed to IFileDialog.SetOptions.
        /// </summary>
        [Flags]
        public enum FileDialogOptions : uint
        {
            /// <summary>
            /// Each flag is a single bit, so BuildOptions can OR them together.
            /// </summary>
            FOS_PICKFOLDERS = 0x20,
            FOS_FORCEFILESYSTEM = 0x40,
            FOS_ALLOWMULTISELECT = 0x200,
            FOS_NOTESTFILECREATE = 0x10000,
        }
        #endregion

        #region 导入外部接口
        /// <summary>
        /// On a zero return the caller owns pidl and must free it with Marshal.FreeCoTaskMem.
        /// </summary>
        [DllImport("shell32.dll")]
        public extern static int SHILCreateFromPath([MarshalAs(UnmanagedType.LPWStr)]string path, out IntPtr pidl, ref uint attributes);

        /// <summary>
        /// The dialogs check for a 0 return before using item.
        /// </summary>
        [DllImport("shell32.dll")]
        public extern static int SHCreateShellItem(IntPtr parentPidl, IntPtr parentFolder, IntPtr pidl, out IShellItemNative item);

        [DllImport("User32.dll")]
        public extern static IntPtr GetActiveWindow();
        #endregion
    }
}
