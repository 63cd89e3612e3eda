/*
 * Attribute that marks a field, property or event for SerializationHelper and carries the type its
 * value is written and read as. When that type is null, which is the case after the parameterless
 * constructor or SetSerializedType(null), the helper uses string instead.
 */
using System;
using System.Runtime.CompilerServices;

namespace Attributes
{
    [AttributeUsage(AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Property, Inherited = false)]
    public sealed class SerializeAsAttribute : Attribute
    {
        private Type serializedType;

        /// <summary>
        /// 序列化时使用的类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public Type GetSerializedType()
        {
            return serializedType;
        }

        [SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSerializedType(Type type)
        {
            serializedType = type;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SerializeAsAttribute(Type type)
        {
            serializedType = type;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SerializeAsAttribute()
        {
        }
    }
}
