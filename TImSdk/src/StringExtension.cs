using System;
using System.Text;

namespace TImSdk
{
    public static class StringExtension
    {
        /// <summary>
        /// string转utf8
        /// </summary>
        public static string GetUTF8String(this string str)
        {
            // 将输入字符串转换为字节数组
            byte[] bytes = Encoding.Default.GetBytes(str);

            // 将字节数组parse成utf-8并返回
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// 使用UTF8编码转换为字符串
        /// </summary>
        public static string ToUTF8String(this string unicodeString)
        {
            // UTF-16 to UTF-8 and back yields the same string, except lone surrogates, which
            // become replacement characters.
            UTF8Encoding utf8 = new UTF8Encoding();
            Byte[] encodedBytes = utf8.GetBytes(unicodeString);
            return utf8.GetString(encodedBytes);
        }

        /// <summary>
        /// 使用UTF8编码转换为字符数组
        /// </summary>
        public static byte[] ToUTF8Bytes(this string unicodeString)
        {
            // Throws on null input. The bytes end in a zero, since the native library reads them as a C string.
            UTF8Encoding utf8 = new UTF8Encoding();
            return utf8.GetBytes(unicodeString + "\0");
        }
    }
}
