/*
 * Reads Windows Management Instrumentation data through System.Management searchers whose query
 * texts come from the string table. GetWmiReport appends a class name to a stored query prefix and
 * writes every property of every returned object as lines into a StringBuilder. PrintWmiObjects
 * runs a query supplied by the caller and writes a similar listing to the console. The remaining
 * methods run fixed queries and pull one or two named properties. When several objects match,
 * GetCpuID and GetConcatenatedQueryValues keep the last object's value, and GetFirstPropertyValue
 * keeps the first readable one.
 */
using System;
using Strings2;
using System.Collections.Generic;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace SystemInfo
{
    /// <summary>
    /// 电脑硬件信息
    /// </summary>
    public class WmiQuery
    {
        /// <summary>
        /// Read once at type initialization. GetWmiReport appends its argument with no separator,
        /// so this prefix must supply any spacing the query needs.
        /// </summary>
        private static string sQuery = StringTable.GetString(5220);

        /// <summary>
        /// 得到Win32相关信息
        /// </summary>
        /// <returns></returns>
        public static StringBuilder GetWmiReport(string Win32Type)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(StringTable.GetString(4698) + Win32Type + StringTable.GetString(4740));
            // The query runs when Get is enumerated. An unknown class name surfaces as a
            // ManagementException at that point.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(sQuery + Win32Type);
            foreach (ManagementObject obj2 in searcher.Get())
            {
                FormatManagementObject(obj2, builder);
            }
            return builder;
        }

        private static void FormatManagementObject(ManagementObject share, StringBuilder builder)
        {
            // A null builder writes nothing. GetWmiReport always passes a non-null builder.
            if (builder == null)
                return;
            foreach (PropertyData _property in share.Properties)
            {
                // Writes one line per property. A null Value concatenates as empty text.
                builder.AppendLine(StringTable.GetString(4812) + _property.Name + StringTable.GetString(4818) + _property.Value);
            }
        }

        /// <summary>
        /// 得到Win32相关信息
        /// </summary>
        /// <returns></returns>
        public static void PrintWmiObjects(string Win32Type)
        {
            // Here the argument is the entire query text, not a class name appended to the prefix
            // as in GetWmiReport.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(Win32Type);
            foreach (ManagementObject share in searcher.Get())
            {
                GetShare(share);
            }
        }

        private static void GetShare(ManagementObject share)
        {
            // The class path line comes before that object's properties.
            Console.WriteLine(share.ClassPath);
            foreach (PropertyData _property in share.Properties)
            {
                Console.WriteLine(StringTable.GetString(4824) + _property.Name + StringTable.GetString(4830) + _property.Value);
            }
        }

        public static List<string> GetPropertyPairs()
        {
            List<string> items = new List<string>();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(StringTable.GetString(4838));
            foreach (ManagementObject share in searcher.Get())
            {
                // Two properties are read per matching object, so the list holds two entries per
                // object, in that order. Either entry can be null.
                string s = StringTable.GetString(4912);
                items.Add(GetShare(share, s));
                s = StringTable.GetString(4938);
                items.Add(GetShare(share, s));
            }
            return items;
        }

        private static string GetShare(ManagementObject share, string b)
        {
            string sValue = null;
            // Throws ManagementException if the property does not exist. A property with no value
            // yields null.
            object val = share.GetPropertyValue(b);
            if (null != val)
            {
                sValue = val.ToString();
            }
            return sValue;
        }

        public static string GetFirstPropertyValue()
        {
            // In the two-argument constructor, the first string is the scope and the second is the
            // query.
            ManagementObjectSearcher mos = new ManagementObjectSearcher(StringTable.GetString(4970),
                StringTable.GetString(4994));
            foreach (ManagementObject mo in mos.Get())
            {
                try
                {
                    // Any exception is swallowed, including one from calling ToString on a null
                    // value, and the next object is tried. The method returns null when no object
                    // matches or none succeeds.
                    return mo.GetPropertyValue(StringTable.GetString(2770)).ToString();
                }
                catch { }
            }
            return null;
        }

        public static string GetCpuID()
        {
            string strCpuID = null;
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(new SelectQuery(StringTable.GetString(5066))))
            {
                foreach (ManagementObject mo in mos.Get())
                {
                    // Each object is disposed after it is read. Because the variable is
                    // overwritten on every pass, the last object's value is the one returned.
                    using (mo)
                        strCpuID = mo[StringTable.GetString(5152)].ToString();
                }
            }
            return strCpuID;
        }

        public static string GetConcatenatedQueryValues()
        {
            string strcpu = null;
            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(new SelectQuery(StringTable.GetString(5066))))
            {
                foreach (ManagementObject mo in mos.Get())
                {
                    // Joins two properties with a string-table separator. A null property value
                    // throws here, and nothing in this method catches it.
                    using (mo)
                        strcpu = mo[StringTable.GetString(5164)].ToString() + StringTable.GetString(5202) + mo[StringTable.GetString(5208)].ToString();
                }
            }
            return strcpu;
        }
    }
}
