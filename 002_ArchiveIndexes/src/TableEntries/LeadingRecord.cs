/*
 * Lays out the PE file header with two-byte packing, twenty bytes with no padding;
 * SizeOfOptionalHeader gives the length of the optional header that follows it in the file.
 */
using System.Runtime.InteropServices;

namespace TableEntries
{
    /// <summary>
    /// IMAGE_FILE_HEADER.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct LeadingRecord
    {
        public ushort Machine;
        public ushort NumberOfSections;
        public uint TimeDateStamp;
        public uint PointerToSymbolTable;
        public uint NumberOfSymbols;
        public ushort SizeOfOptionalHeader;
        public ushort Characteristics;
    }
}
