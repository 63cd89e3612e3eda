/*
 * Sequential struct receiving a handle, an icon index and attributes. Its two strings are stored
 * inline at fixed sizes of 260 and 80 characters, with character width set by CharSet.Auto.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.Device
{
	[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct ShellFileInfo
	{
		public IntPtr Handle;
		public int IconIndex;
		public UInt32 Attributes;

		[MarshalAs(UnmanagedType.ByValTStr,  SizeConst = 260)]
		 public string DisplayName;

		[MarshalAs(UnmanagedType.ByValTStr,  SizeConst = 80)]
		public string TypeName;
	}

}
