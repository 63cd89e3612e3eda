using System;
using System.Windows;

namespace Display
{
	/// <summary>
	/// SHGFI_* flags for SHGetFileInfo. LargeIcon is zero, so it only names the default; every
	/// other value is a distinct bit, so Icon | TypeName equals 1280u.
	/// </summary>
	[Flags]
	public enum ItemFlags : uint
	{
		LargeIcon = 0x0u,
		SmallIcon = 0x1u,
		ShellIconSize = 0x4u,
		UseFileAttributes = 0x10u,
		Icon = 256u,
		DisplayName = 0x200u,
		Selected = 65536u,
		TypeName = 1024u,
		IconLocation = 0x1000u,
		ExeType = 0x2000u
	}
}
