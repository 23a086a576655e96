/*
 * Hashes a file's bytes with MD5 so that a downloaded package can be compared with the server's
 * lowercase-hex file_hash_code.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Galvivel.Infrastructure.Utils
{
    public static class FileUtil
    {
        /// <summary>
        /// 文件的MD5，小写十六进制（与服务端 file_hash_code 相同）
        /// </summary>
        public static string GetFileMd5(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                // The 16 hash bytes become 32 lowercase hex characters. A missing file makes
                // File.OpenRead throw before any hashing starts.
                return Convert.ToHexStringLower(MD5.HashData(stream));
            }
        }
    }
}
