/*
 * A Flags enum defining only None, the zero value with no bits set.
 */
using System;
using System.Xml.Serialization;

namespace NativeMethods
{
	[Flags]
	public enum OptionFlags
	{
		None=0
	}

}
