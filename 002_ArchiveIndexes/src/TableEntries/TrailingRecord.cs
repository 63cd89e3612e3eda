/*
 * Lays out the 32-bit PE optional header with two-byte packing; marshalled, it fills 224 bytes, 96
 * of fixed fields and 128 of the 32-value DataDirectory array.
 */
using System.Runtime.InteropServices;

namespace TableEntries
{
    /// <summary>
    /// IMAGE_OPTIONAL_HEADER32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct TrailingRecord
    {
        /// <summary>
        /// Magic 0x10B marks this 32-bit layout; the 64-bit form drops BaseOfData and widens
        /// ImageBase and the four stack and heap sizes, so it does not fit this struct.
        /// </summary>
        public ushort Magic;
        public byte MajorLinkerVersion;
        public byte MinorLinkerVersion;
        public uint SizeOfCode;
        public uint SizeOfInitializedData;
        public uint SizeOfUninitializedData;
        public uint AddressOfEntryPoint;
        public uint BaseOfCode;
        public uint BaseOfData;
        public uint ImageBase;
        public uint SectionAlignment;
        public uint FileAlignment;
        public ushort MajorOperatingSystemVersion;
        public ushort MinorOperatingSystemVersion;
        public ushort MajorImageVersion;
        public ushort MinorImageVersion;
        public ushort MajorSubsystemVersion;
        public ushort MinorSubsystemVersion;
        public uint Win32VersionValue;
        public uint SizeOfImage;
        public uint SizeOfHeaders;
        public uint CheckSum;
        public ushort Subsystem;
        public ushort DllCharacteristics;
        public uint SizeOfStackReserve;
        public uint SizeOfStackCommit;
        public uint SizeOfHeapReserve;
        public uint SizeOfHeapCommit;
        public uint LoaderFlags;
        /// <summary>
        /// Only this many directory entries are meaningful, while DataDirectory always reserves
        /// room for 16.
        /// </summary>
        public uint NumberOfRvaAndSizes;
        // 16 IMAGE_DATA_DIRECTORY entries, each a VirtualAddress and a Size.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public uint[] DataDirectory;
    }
}
