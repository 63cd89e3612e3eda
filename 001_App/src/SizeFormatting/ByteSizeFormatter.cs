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
        const decimal requarK = 1024;
        /// <summary>
        /// 换算为M
        /// </summary>
        const decimal requarM = requarK * 1024;
        /// <summary>
        /// 换算为G
        /// </summary>
        const decimal requarG = requarM * 1024;
        /// <summary>
        /// 换算为T
        /// </summary>
        const decimal requarT = requarG * 1024;

        /// <summary>
        /// 将净数字转换为含K、M、G、T的数字
        /// </summary>
        /// <param name="NumberByte"></param>
        /// <param name="decimalCountsInt">小数位</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatSize(decimal NumberByte, int decimalCountsInt = 2)
        {
            if (NumberByte < requarK)
            {
                return Math.Round(NumberByte, decimalCountsInt) + Strings2.StringTable.GetString(11574);
            }
            else if (NumberByte < requarM)
            {
                return Math.Round(NumberByte / requarK, decimalCountsInt) + Strings2.StringTable.GetString(11580);
            }
            else if (NumberByte < requarG)
            {
                return Math.Round(NumberByte / requarM, decimalCountsInt) + Strings2.StringTable.GetString(11588);
            }
            else if (NumberByte < requarT)
            {
                return Math.Round(NumberByte / requarG, decimalCountsInt) + Strings2.StringTable.GetString(11596);
            }
            else
            {
                return Math.Round(NumberByte / requarT, decimalCountsInt) + Strings2.StringTable.GetString(11604);
            }
        }

        /// <summary>
        /// 将净数字转换为含K、M、G、T的数字
        /// </summary>
        /// <param name="oldSize"></param>
        /// <param name="subFixIndex"></param>
        /// <param name="decimalCountsInt">小数位</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatSizeInUnit(decimal oldSize, Placement.Alignment subFixIndex, int decimalCountsInt = 2)
        {
            switch (subFixIndex)
            {
                case Placement.Alignment.Unspecified:
                    return Math.Round(oldSize, decimalCountsInt) + Strings2.StringTable.GetString(11574);
                case Placement.Alignment.KB:
                    return Math.Round(oldSize / requarK, decimalCountsInt) + Strings2.StringTable.GetString(11580);
                case Placement.Alignment.MB:
                    return Math.Round(oldSize / requarM, decimalCountsInt) + Strings2.StringTable.GetString(11588);
                case Placement.Alignment.GB:
                    return Math.Round(oldSize / requarG, decimalCountsInt) + Strings2.StringTable.GetString(11596);
                case Placement.Alignment.TB:
                    return Math.Round(oldSize / requarT, decimalCountsInt) + Strings2.StringTable.GetString(11604);
                default:
                    return Math.Round(oldSize, decimalCountsInt) + Strings2.StringTable.GetString(11574);
            }
        }
    }
}
