/*
 * Adds up the byte lengths of every file under a directory, recursing into all subdirectories. An
 * empty tree gives 0, and a missing directory makes GetFiles throw.
 */
using System.IO;

namespace Common
{
    /// <summary>
    /// 文件大小
    /// </summary>
    public static class GetFileSize
    {
        /// <summary>
        /// 目录下所有文件（含子目录）的字节数
        /// </summary>
        public static long GetDirectorySpace(string dirPath)
        {
            long length = 0;
            foreach (var file in new DirectoryInfo(dirPath).GetFiles("*", SearchOption.AllDirectories))
            {
                length += file.Length;
            }
            return length;
        }
    }
}
