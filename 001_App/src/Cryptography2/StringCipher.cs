/*
 * Encrypts strings to Base64 text and back with Triple DES, using one shared provider and a key
 * and IV that the static constructor sets once. Decrypt can only reverse output made with the same
 * key and IV bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Strings2;

namespace Cryptography2
{
    /// <summary>
    /// 3DES解密算法
    /// </summary>
    public class StringCipher
    {
        private static TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

        /// <summary>密钥字节数组</summary>
        private static Byte[] keyBytes;

        /// <summary>初始化向量</summary>
        private static Byte[] ivBytes;

        static StringCipher()
        {
            // The key is passed as null, so it always falls back to entry 10686. The IV falls back
            // to 10714 only when entry 10742 is empty.
            SetKeyAndIV(null, StringTable.GetString(10742));
        }

        private static void SetKeyAndIV(String key, String iv)
        {
            if (String.IsNullOrEmpty(key))
                key = StringTable.GetString(10686);
            if (String.IsNullOrEmpty(iv))
                iv = StringTable.GetString(10714);
            // UTF-16 gives two bytes per character, so Triple DES needs an 8- or 12-character key
            // and a 4-character IV.
            keyBytes = Encoding.Unicode.GetBytes(key);
            ivBytes = Encoding.Unicode.GetBytes(iv);
        }

        public static String Encrypt(String sourceString)
        {
            var encryptor = des.CreateEncryptor(keyBytes, ivBytes); //设置hash和密钥创建加密器
            var bytIn = System.Text.Encoding.UTF8.GetBytes(sourceString.ToString()); //取得待加密字符串的字节数组1

            return Convert.ToBase64String(encryptor.TransformFinalBlock(bytIn, 0, bytIn.Length));
        }

        public static String Decrypt(String encryptedString)
        {
            ICryptoTransform decryptor = des.CreateDecryptor(keyBytes, ivBytes);
            // Input that is not Base64 throws FormatException. Bytes made with another key or IV
            // usually fail the padding check with CryptographicException.
            var byt = Convert.FromBase64String(encryptedString);
            var decrypted = decryptor.TransformFinalBlock(byt, 0, byt.Length);

            return Encoding.UTF8.GetString(decrypted);
        }
    }
}
