/*
 * Groups P/Invoke declarations into kernel32 for INI profile reads and writes, file moves, global
 * atoms, device handles and storage-property queries. Each method passes straight through to the
 * Windows API. The class has no fields, and its constructor does nothing.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

using Messaging2;
using Archive;

namespace NativeMethods
{
    public class Win32Methods 
    {    
        #region 外部的API调用声明
        /// <summary>
        /// No CharSet is given, so strings marshal as ANSI; the call returns false when the write
        /// fails.
        /// </summary>
        [DllImport("kernel32")]
        public static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);

        /// <summary>
        /// The caller must give returnedValue room for at least size characters. The return value
        /// is the number of characters copied, not counting the terminator, and defaultValue is
        /// used when the key is missing.
        /// </summary>
        [DllImport("kernel32")]
        public static extern uint GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnedValue, uint size, string filePath);

        /// <summary>
        /// 重命名函数
        /// </summary>
        /// <param name="strExist"></param>
        /// <param name="strNew"></param>
        /// <param name="dwFlags"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern bool MoveFileEx(string strExist, string strNew, OptionFlags dwFlags);

        /// <summary>
        /// 返回Atom对象的值
        /// </summary>
        /// <param name="lpString"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll")]
        public static extern int GlobalAddAtom(string lpString);
        
        /// <summary>
        /// 删除Atom
        /// </summary>
        /// <param name="nAtom"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll")]
        public static extern int GlobalDeleteAtom(int nAtom);

        [DllImport("kernel32")]
        public static extern int GetLastError();

        /// <summary>
        /// Returns a raw handle that must be passed to CloseHandle. Each enum argument is
        /// marshalled as its 32-bit numeric value, and on failure the error code can be read with
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern nint CreateFile([MarshalAs(UnmanagedType.LPTStr)] string fileName, [MarshalAs(UnmanagedType.U4)] FileAccess access, [MarshalAs(UnmanagedType.U4)] FileShare share, nint securityAttributes, [MarshalAs(UnmanagedType.U4)] FileMode creationDisposition, [MarshalAs(UnmanagedType.U4)] FileAttributes flagsAndAttributes, nint templateFile);

        /// <summary>
        /// 磁盘操作
        /// </summary>
        /// <param name="hDevice"></param>
        /// <param name="dwIoControlCode"></param>
        /// <param name="lpInBuffer"></param>
        /// <param name="nInBufferSize"></param>
        /// <param name="lpOutBuffer"></param>
        /// <param name="nOutBufferSize"></param>
        /// <param name="lpBytesReturned"></param>
        /// <param name="lpOverlapped"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern bool DeviceIoControl(nint hDevice, uint dwIoControlCode, ref StoragePropertyQuery lpInBuffer,
            int nInBufferSize, ref StorageDeviceDescriptor lpOutBuffer, int nOutBufferSize, out int lpBytesReturned, nint lpOverlapped);

        /// <summary>
        /// Closes a handle opened by CreateFile; SetLastError lets Marshal.GetLastWin32Error report
        /// why closing failed.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(nint hObject);
        #endregion

        #region 构造函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Win32Methods()
        {
        }
        #endregion
    }
}
