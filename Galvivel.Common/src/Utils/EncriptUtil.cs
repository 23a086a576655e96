/*
 * Encrypts and decrypts text with DES, to and from base64, and hashes text with MD5. All text is
 * handled as UTF-8.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Galvivel.Common.Utils
{
    /// <summary>
    /// 加密工具：DES加解密（8位密钥，base64文本）与MD5
    /// </summary>
    public static class EncriptUtil
    {
        private static DES CreateDes(string key)
        {
            DES des = DES.Create();
            // The key's UTF-8 bytes must number exactly 8, or setting Key throws. The same 8 bytes
            // also serve as the IV.
            des.Key = Encoding.UTF8.GetBytes(key);
            des.IV = des.Key;
            return des;
        }

        public static string DesEncrypt(string text, string key)
        {
            using (DES des = CreateDes(key))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                // With the default PKCS7 padding, 5 bytes of text become one 8-byte block, which
                // is 12 base64 characters. 8 bytes of text become 16 bytes, which is 24
                // characters.
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string DesDecrypt(string text, string key)
        {
            using (DES des = CreateDes(key))
            {
                byte[] data = Convert.FromBase64String(text);
                // A wrong key or altered text usually fails the padding check and throws
                // CryptographicException.
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// MD5，小写十六进制；null 按空字符串计算
        /// </summary>
        public static string GetMD5String(string text)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty)));
        }
    }
}
