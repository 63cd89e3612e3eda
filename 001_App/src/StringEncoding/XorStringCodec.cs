/*
 * Reversibly scrambles strings: UTF-8 bytes are XORed with a one-byte key, a marker byte 1 and the
 * key are appended, and the result is Base64 encoded. Decode reads the key back from the last
 * byte, so it needs no key argument and works for both fixed-key and tick-keyed output.
 */
using System;
using System.Text;

namespace StringEncoding
{
    /// <summary>
    /// 提供字符串的简单编码和解码功能
    /// 用于防止敏感信息被轻易读取
    /// </summary>
    public class XorStringCodec
    {
        /// <summary>
        /// 使用指定密钥加密字符串
        /// </summary>
        private static string Encode(string src, byte key)
        {
            // Null or empty input yields null, not an empty string.
            if (String.IsNullOrEmpty(src))
                return null;

            byte[] raw = Encoding.UTF8.GetBytes(src);
            for (int i = 0; i < raw.Length; i++)
                raw[i] = (byte)(raw[i] ^ key);
            // The layout is [XORed bytes][1][key]; "ab" becomes four bytes before Base64.
            byte[] encoded = new byte[raw.Length + 2];
            Array.Copy(raw, encoded, raw.Length);
            encoded[raw.Length] = 1;
            encoded[raw.Length + 1] = key;

            return Convert.ToBase64String(encoded);
        }
        /// <summary>
        /// 使用固定密钥进行编码
        /// </summary>
        public static string EncodeDefault(string src)
        {
            byte key = 8;
            return Encode(src, key);
        }
        /// <summary>
        /// 使用时间作为密钥进行编码
        /// </summary>
        public static string EncodeWithTickKey(string src)
        {
            // Only the low byte of the tick count is kept, so the key varies from call to call.
            byte key = (byte)Environment.TickCount;
            return Encode(src, key);
        }
        /// <summary>
        /// 用于解码初步编码后的数据
        /// （类似还原原来的字节）
        /// </summary>
        public static string Decode(string encoded)
        {
            if (String.IsNullOrEmpty(encoded))
                return null;
            var bytes = Convert.FromBase64String(encoded);
            // Input without the marker in the second-to-last position decodes to null.
            if (bytes[bytes.Length - 2] == 1)
            {
                byte key = bytes[bytes.Length - 1];
                // XOR with the same key restores each payload byte; the two trailer bytes are left
                // as they are and excluded from the string.
                for (int i = bytes.Length - 3; i >= 0; i--)
                    bytes[i] = (byte)(bytes[i] ^ key);

                return Encoding.UTF8.GetString(bytes, 0, bytes.Length - 2);
            }

            return null;
        }
    }
}
