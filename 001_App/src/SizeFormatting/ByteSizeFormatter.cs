/*
 * Formats a byte count as a rounded number followed by a unit suffix from the string table, with
 * each unit 1024 times the one before. FormatSize picks the unit from the size itself, while
 * FormatSizeInUnit uses the unit the caller passes as a Placement.Alignment value.
 */
using System;
using System.Runtime.CompilerServices;

namespace SizeFormatting
{
    /// <summary>
    /// 将大数字转换为K、M、G、T
    /// </summary>
    public class ByteSizeFormatter
    {
        /// <summary>
        /// 换算为K
        /// </summary>
        const decimal BytesPerKB = 1024;
        /// <summary>
        /// 换算为M
        /// </summary>
        const decimal BytesPerMB = BytesPerKB * 1024;
        /// <summary>
        /// 换算为G
        /// </summary>
        const decimal BytesPerGB = BytesPerMB * 1024;
        /// <summary>
        /// 换算为T
        /// </summary>
        const decimal BytesPerTB = BytesPerGB * 1024;

        /// <summary>
        /// 将净数字转换为含K、M、G、T的数字
        /// </summary>
        /// <param name="byteCount"></param>
        /// <param name="decimals">小数位</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatSize(decimal byteCount, int decimals = 2)
        {
            // Each branch uses strict less-than, so 1023 stays in bytes and 1024 becomes 1 in KB.
            // Example: 1536 with decimals 2 gives 1536 / 1024 = 1.5, printed as 1.5 plus the KB
            // suffix. Math.Round on decimal rounds midpoints to even, so 0.125 becomes 0.12, and
            // decimals outside 0 to 28 throw.
            if (byteCount < BytesPerKB)
            {
                return Math.Round(byteCount, decimals) + Strings2.StringTable.GetString(11574);
            }
            else if (byteCount < BytesPerMB)
            {
                return Math.Round(byteCount / BytesPerKB, decimals) + Strings2.StringTable.GetString(11580);
            }
            else if (byteCount < BytesPerGB)
            {
                return Math.Round(byteCount / BytesPerMB, decimals) + Strings2.StringTable.GetString(11588);
            }
            else if (byteCount < BytesPerTB)
            {
                return Math.Round(byteCount / BytesPerGB, decimals) + Strings2.StringTable.GetString(11596);
            }
            else
            {
                // TB is the largest unit, so bigger counts keep growing in TB; a count of 2048 ×
                // 1024⁴ bytes prints as 2048 with the TB suffix.
                return Math.Round(byteCount / BytesPerTB, decimals) + Strings2.StringTable.GetString(11604);
            }
        }

        /// <summary>
        /// 将净数字转换为含K、M、G、T的数字
        /// </summary>
        /// <param name="byteCount"></param>
        /// <param name="unit"></param>
        /// <param name="decimals">小数位</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatSizeInUnit(decimal byteCount, Placement.Alignment unit, int decimals = 2)
        {
            // No size check is made here, so a small count in a large unit can round to zero; for
            // example, 1000 bytes in MB is about 0.00095, which rounds to zero at 2 decimals.
            switch (unit)
            {
                case Placement.Alignment.Unspecified:
                    return Math.Round(byteCount, decimals) + Strings2.StringTable.GetString(11574);
                case Placement.Alignment.KB:
                    return Math.Round(byteCount / BytesPerKB, decimals) + Strings2.StringTable.GetString(11580);
                case Placement.Alignment.MB:
                    return Math.Round(byteCount / BytesPerMB, decimals) + Strings2.StringTable.GetString(11588);
                case Placement.Alignment.GB:
                    return Math.Round(byteCount / BytesPerGB, decimals) + Strings2.StringTable.GetString(11596);
                case Placement.Alignment.TB:
                    return Math.Round(byteCount / BytesPerTB, decimals) + Strings2.StringTable.GetString(11604);
                // Any value not listed falls back to plain bytes, the same as Unspecified.
                default:
                    return Math.Round(byteCount, decimals) + Strings2.StringTable.GetString(11574);
            }
        }
    }
}
