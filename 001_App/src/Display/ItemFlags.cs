using System;
using System.Windows;

namespace Display
{
	/// <summary>
	/// Each value is a distinct bit, so Icon | TypeName equals 1280u.
	/// </summary>
	[Flags]
	public enum ItemFlags : uint
	{
		Icon = 256u,
		Selected = 65536u,
		TypeName = 1024u
	}
}
