using System.Globalization;

namespace Strings2
{
    /// <summary>
    /// Stand-in for the product's hidden-string table: the strings are not decoded here, each id
    /// answers a neutral token ("S" and the id in 11 digits).
    /// </summary>
    public static class StringTable
    {
        public static string GetString(int id)
        {
            return "S" + id.ToString("D11", CultureInfo.InvariantCulture);
        }
    }
}
