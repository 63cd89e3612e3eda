/*
 * Does the same Triple DES and Base64 round trip as StringCipher, but field initializers take the
 * key and IV straight from entries 10686 and 10714, with no override.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Strings2;

namespace Encryption
{
    internal class StringEncryptor
    {
        private static TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();

        /// <summary>密钥字节数组</summary>
        private static Byte[] keyBytes = Encoding.Unicode.GetBytes(StringTable.GetString(10686));

        /// <summary>初始化向量</summary>
        private static Byte[] ivBytes = Encoding.Unicode.GetBytes(StringTable.GetString(10714));

        internal static String Encrypt(String sourceString)
        {
            var Encryptor = des.CreateEncryptor(keyBytes, ivBytes); //设置hash和密钥创建加密器
            var bytIn = System.Text.Encoding.UTF8.GetBytes(sourceString.ToString()); //取得待加密字符串的字节数组1

            return Convert.ToBase64String(Encryptor.TransformFinalBlock(bytIn, 0, bytIn.Length));
        }

        internal static String Decrypt(String encryptedString)
        {
            ICryptoTransform decryptor = des.CreateDecryptor(keyBytes, ivBytes);
            var byt = Convert.FromBase64String(encryptedString);
            var decrypted = decryptor.TransformFinalBlock(byt, 0, byt.Length);

            return Encoding.UTF8.GetString(decrypted);
        }
    }
}
