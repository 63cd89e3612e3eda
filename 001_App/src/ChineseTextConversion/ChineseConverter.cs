/*
 * Converts Chinese text between simplified and traditional characters through the Visual Basic
 * StrConv function, passing locale ID 0, which selects the system default.
 */
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;

namespace ChineseTextConversion
{
	public  class ChineseConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToTraditionalChinese(string str)
		{
			return Strings.StrConv(str, VbStrConv.TraditionalChinese, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToSimplifiedChinese(string str)
		{
			return Strings.StrConv(str, VbStrConv.SimplifiedChinese, 0);
		}
	}
}
