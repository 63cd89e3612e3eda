/*
 * Holds a storage device descriptor for native marshalling. Fields keep declaration order, and
 * both bools marshal as single bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Archive
{
	public struct StorageDeviceDescriptor
	{
		public UInt32 Version;
		public UInt32 Size;
		public byte DeviceType;
		public byte DeviceTypeModifier;
		[MarshalAs(UnmanagedType.U1)]
		public bool RemovableMedia;
		[MarshalAs(UnmanagedType.U1)]
		public bool CommandQueueing;
		public uint VendorIdOffset;
		public uint ProductIdOffset;
		public uint ProductRevisionOffset;
		public uint SerialNumberOffset;
		public StorageBusType BusType;
		public UInt32 RawPropertiesLength;
		/// <summary>
		/// Marshalled inline as exactly 22 bytes, not as a pointer.
		/// </summary>
		[MarshalAs( UnmanagedType.ByValArray, SizeConst=22)]
		public byte[] RawDeviceProperties;
	}
}
