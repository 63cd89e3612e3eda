/*
 * Reads custom attributes placed on enum members by looking up each member's field by name through
 * reflection. GetAttribute returns the first matching attribute of a single value.
 * GetValueAttributes gathers the matches from every value of an enum type into one flat list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EnumAttributes
{
    /// <summary>
    /// 列挙体拡張
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// 属性の取得
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T GetAttribute<T>(this Enum self)
        {
            // ToString gives the member name, so a combined flags value or an undefined number
            // finds no field and falls through to default(T).
            var fi = self.GetType().GetField(self.ToString());

            if (fi == null)
                return default(T);

            var attributes = fi.GetCustomAttributes(typeof(T), false);
            if (attributes != null)
            {
                var list = attributes.OfType<T>().ToList<T>();
                if (list != null && list.Count > 0)
                {
                    // When several attributes of T are present, only the first one is returned.
                    return list[0];
                }
            }
            return default(T);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<T> GetValueAttributes<T>(this Type self) where T : Attribute
        {
            // Enum.GetValues throws if self is not an enum type.
            List<T> result = new List<T>();

            // 列挙型の要素一つずつに対して
            foreach (var e in Enum.GetValues(self))
            {
                // 属性の取得
                var da = e.GetType().GetField(e.ToString())
                            .GetCustomAttributes(typeof(T), true);

                // 属性が何もついていなかったら次へ
                if (da.Length == 0)
                    continue;

                // あったら要素の情報を書き出す
                result.AddRange(da.OfType<T>());
            }
            return result;
        }
    }
}
