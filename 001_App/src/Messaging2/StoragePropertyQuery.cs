/*
 * STORAGE_PROPERTY_QUERY: the input of an IOCTL_STORAGE_QUERY_PROPERTY request, naming the
 * property and query type.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;

namespace Messaging2 {
    public struct StoragePropertyQuery {
        public StoragePropertyId PropertyId;
        public StorageQueryType QueryType;
        /// <summary>
        /// Marshalled inline as exactly one byte.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public byte[] AdditionalParameters;
    }

}
