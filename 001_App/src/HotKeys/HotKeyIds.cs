/*
 * Exposes two hotkey identifier strings, each read once from the string table when the class
 * initializes.
 */
using System.Runtime.CompilerServices;
using static Strings2.StringTable;

namespace HotKeys
{
	public class HotKeyIds
	{
		public static string HotKeyIdChangeStyle { [MethodImpl(MethodImplOptions.NoInlining)] get; } = GetString(6152);

		public static string HotKeyIdIconOverlay { [MethodImpl(MethodImplOptions.NoInlining)] get; } = GetString(6456);
	}
}
