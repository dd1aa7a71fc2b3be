using System;
using System.IO;
using UnityEngine;

namespace PriviZo.MobileControl
{
    public class FileIOHelper
    {
        /// <summary>
        /// 文件类型
        /// </summary>
        public enum FILE_TYPE
        {
            FILE_NONE = -1,
            FILE_AUDIO,
            FILE_VIDEO,
            FILE_IMAGE,
        };

        /// <summary>
        /// Matches by substring anywhere in the lowercased path, not only the extension. The first
        /// matching group wins, checked as audio, then image, then video.
        /// </summary>
        public static FILE_TYPE GetFileType(String filePath)
        {
            String tmpFile = filePath.ToLower();
            FILE_TYPE fileType = FILE_TYPE.FILE_NONE;
            if (!String.IsNullOrEmpty(tmpFile))
            {
                if (tmpFile.Contains("mp3") || tmpFile.Contains("m4a"))
                {
                    fileType = FILE_TYPE.FILE_AUDIO;
                }
                else if (tmpFile.Contains("png") || tmpFile.Contains("jpg") || tmpFile.Contains("bmp") || tmpFile.Contains("jpeg"))
                {
                    fileType = FILE_TYPE.FILE_IMAGE;
                }
                else if (tmpFile.Contains("mp4") || tmpFile.Contains("mov"))
                {
                    fileType = FILE_TYPE.FILE_VIDEO;
                }
            }
            return fileType;
        }

        /// <summary>
        /// Copies the tree recursively. Files already at the target are kept, not overwritten.
        /// Returns without doing anything when a path is empty, both paths are equal, or the source
        /// does not exist.
        /// </summary>
        public static void CopyFilesByDir(string srcDir, string destDir)
        {

            if (String.IsNullOrEmpty(srcDir) || String.IsNullOrEmpty(destDir) || srcDir == destDir)
            {
                return;
            }
            // 将文件夹的数据读到文件目录信息中
            DirectoryInfo sourceDir = new DirectoryInfo(srcDir);
            // 复制目录：需要先创建目标文件夹  
            DirectoryInfo targetDir = new DirectoryInfo(destDir);
            // 如果文件夹不存在
            if (!sourceDir.Exists)
            {
                return;
            }
            if (!targetDir.Exists)
            {
                // 如果文件目录不存在，则创建文件目录：
                targetDir.Create();
            }
            // 读入文件信息
            FileInfo[] filesInfoArr = sourceDir.GetFiles();
            // 循环来将所有的文件都Copy到目标路径中
            if (filesInfoArr != null)
            {
                string tarPath = string.Empty;
                for (int i = 0; i < filesInfoArr.Length; i++)
                {
                    tarPath = Path.Combine(targetDir.FullName, filesInfoArr[i].Name);
                    // Skipping existing files keeps destination copies intact and makes reruns
                    // skip work already done.
                    if (!File.Exists(tarPath) && filesInfoArr[i].FullName != tarPath)
                    {
                        File.Copy(filesInfoArr[i].FullName, tarPath, true);
                    }
                }
            }
            // 如果存在子目录的话，那么就要进行指定目录下的循环
            DirectoryInfo[] diIcnludeDir = sourceDir.GetDirectories();
            if (diIcnludeDir != null)
            {
                // 进行循环
                for (int i = 0; i < diIcnludeDir.Length; i++)
                {
                    // 获得到指定的"子目录"的信息
                    CopyFilesByDir(diIcnludeDir[i].FullName, Path.Combine(targetDir.FullName, diIcnludeDir[i].Name));
                }
            }
        }
    }
}
