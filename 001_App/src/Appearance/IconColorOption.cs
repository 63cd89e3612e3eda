/*
 * None is zero, so an unset value reads as None; Color is 1 and IconPath is 2.
 */
using System.Windows;

namespace Appearance
{
	public enum IconColorOption
	{
		None=0,
		Color=1,
		IconPath=2
	}
}
