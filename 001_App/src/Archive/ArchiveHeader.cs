using System;
using System.Runtime.InteropServices;

namespace Archive
{
	public struct ArchiveHeader
	{
		public UInt32 Version;
		public UInt32 Length;
		public byte MajorVersion;
		public byte MinorVersion;
		/// <summary>
		/// Marshaled as one byte each, not a four-byte BOOL.
		/// </summary>
		[MarshalAs(UnmanagedType.U1)]
		public bool IsCompressed;
		[MarshalAs(UnmanagedType.U1)]
		public bool IsEncrypted;
		public uint Reserved;
		public uint Checksum;
		public uint Created;
		public uint Modified;
		public DeviceStatus Metadata;
		public UInt32 Attributes;
		/// <summary>
		/// Copied inline as a fixed 22-byte field.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst=22)]
		public byte[] Signature;
	}
}
