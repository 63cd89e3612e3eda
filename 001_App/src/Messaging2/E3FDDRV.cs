using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;

namespace Messaging2 {
    public struct Packet {
        public PacketHeader Header;
        public PacketBody Body;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] Data;
    }

}
namespace Interop.Device
{
	/// <summary>
	/// CharSet.Auto means Unicode on current Windows, two bytes per string character.
	/// </summary>
	[StructLayout( LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct DeviceEntry
	{
		public IntPtr Handle;
		public int Index;
		public UInt32 Flags;

		/// <summary>
		/// Inline fixed buffer of 260 characters, terminator included.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr,  SizeConst = 260)]
		 public string Path;

		[MarshalAs(UnmanagedType.ByValTStr,  SizeConst = 80)]
		public string DisplayName;
	}

}
