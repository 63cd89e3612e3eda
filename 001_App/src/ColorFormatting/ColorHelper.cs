/*
 * Formats a color as a fixed prefix string followed by eight uppercase hex digits, two zero-padded
 * digits each for alpha, red, green and blue.
 */
using System.Text;
using System.Runtime.CompilerServices;
using static Strings2.StringTable;

namespace ColorFormatting
{
	public class ColorHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToArgbHex(System.Drawing.Color color)
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.Append(GetString(6594));
			// Color.FromArgb(255, 10, 0, 200) gives "FF", "0A", "00" and "C8", in that order.
			stringBuilder.Append(System.Convert.ToString(color.A, 16).PadLeft(2, '0').ToUpper());
			stringBuilder.Append(System.Convert.ToString(color.R, 16).PadLeft(2, '0').ToUpper());
			stringBuilder.Append(System.Convert.ToString(color.G, 16).PadLeft(2, '0').ToUpper());
			stringBuilder.Append(System.Convert.ToString(color.B, 16).PadLeft(2, '0').ToUpper());
			return stringBuilder.ToString();
		}
	}
}
