/*
 * Reflection helpers that a serializable class can call from its serialization hooks.
 * SerializeProperties writes each public property marked with SerializeAsAttribute into a
 * SerializationInfo under the property's own name. DeserializeProperties reads the same names back
 * and assigns them. Both use the attribute's type, or string when none is set, so the two sides
 * must agree for each property.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Attributes;

namespace Serialization2
{
    /// <summary>
    /// 实体类的序列化与反序列化
    /// </summary>
    public class SerializationHelper
    {
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="target"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SerializeProperties(SerializationInfo info, object target)
        {
            foreach (PropertyInfo propertyInfo in target.GetType().GetProperties())
            {
                object[] customAttributes = propertyInfo.GetCustomAttributes(typeof(SerializeAsAttribute), false);
                // Only the first SerializeAsAttribute is read, and properties without it are
                // skipped.
                if (customAttributes != null && customAttributes.Count<object>() > 0)
                {
                    Type type = (customAttributes[0] as SerializeAsAttribute).GetSerializedType();
                    if (type == null)
                    {
                        type = typeof(string);
                    }
                    object value = propertyInfo.GetValue(target, null);
                    // Null values are not written, so their names are absent from info when
                    // reading back.
                    if (value != null)
                    {
                        info.AddValue(propertyInfo.Name, value, type);
                    }
                }
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="info"></param>
        /// <param name="target"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeserializeProperties(SerializationInfo info, object target)
        {
            foreach (PropertyInfo propertyInfo in target.GetType().GetProperties())
            {
                object[] customAttributes = propertyInfo.GetCustomAttributes(typeof(SerializeAsAttribute), false);
                if (customAttributes != null && customAttributes.Count<object>() > 0)
                {
                    // The list of names in info is read through a non-public property found by
                    // reflection. If that property is not found, every marked property is read,
                    // and GetValue throws for any name that is absent.
                    PropertyInfo namesProperty = info.GetType().GetProperty(Strings2.StringTable.GetString(4206), BindingFlags.Instance | BindingFlags.NonPublic);
                    if (namesProperty != null)
                    {
                        object names = namesProperty.GetValue(info, null);
                        // A name absent from info, such as one skipped as null when writing,
                        // leaves the property at its current value.
                        if (names != null && names is string[] && !(names as string[]).Contains<string>(propertyInfo.Name))
                        {
                            continue;
                        }
                    }
                    Type type = (customAttributes[0] as SerializeAsAttribute).GetSerializedType();
                    if (type == null)
                    {
                        type = typeof(string);
                    }
                    propertyInfo.SetValue(target, info.GetValue(propertyInfo.Name, type), null);
                }
            }
        }
    }
}
