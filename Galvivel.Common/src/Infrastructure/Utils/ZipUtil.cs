/*
 * Extracts a zip archive into a directory through ZipFile. With overwrite false, an existing file
 * at a target path makes the extraction throw IOException.
 */
using System.IO.Compression;

namespace Galvivel.Infrastructure.Utils
{
    public static class ZipUtil
    {
        /// <summary>
        /// 解压zip到目录
        /// </summary>
        public static void UnZip(string zipPath, string directory, bool overwrite)
        {
            ZipFile.ExtractToDirectory(zipPath, directory, overwrite);
        }
    }
}
