using System;
using System.IO;

namespace PriviZo.TcpModule
{
    //File Operator
    
    public class FileIOHelper
    {
        public enum FILE_TYPE
        {
            FILE_NONE = -1,
            FILE_AUDIO = 0,
            FILE_VIDEO = 1,
            FILE_IMAGE = 2
        }
        //判断文件类型
        public static FileIOHelper.FILE_TYPE GetFileType(string filePath)
        {
            string lowerpath = filePath.ToLower();
            FileIOHelper.FILE_TYPE ret = FileIOHelper.FILE_TYPE.FILE_NONE;
            if(!string.IsNullOrEmpty(lowerpath))
            {
                //Audio
                if(lowerpath.Contains("mp3") || lowerpath.Contains("m4a"))
                {
                    ret = FILE_TYPE.FILE_AUDIO;
                }
                //Image
                else if(lowerpath.Contains("png") || lowerpath.Contains("jpg") || lowerpath.Contains("bmp") || lowerpath.Contains("jpeg"))
                {
                    ret = FILE_TYPE.FILE_IMAGE;
                }
                //Video
                else if(lowerpath.Contains("mp4") || lowerpath.Contains("mov"))
                {
                    ret = FILE_TYPE.FILE_VIDEO;
                }
            }
            return ret;
        }
        /**
        * 
        * 递归复制文件到制定目录
        * 
        * \param srcDir:源目录
        * \param destDir:目标目录
        *
        * \returns 无
        */
        public static void CopyFilesByDir(string srcDir, string destDir)
        {
            if (!string.IsNullOrEmpty(srcDir) && !string.IsNullOrEmpty(destDir) && srcDir != destDir)
            {
                
                DirectoryInfo source = new DirectoryInfo(srcDir);
                DirectoryInfo destination = new DirectoryInfo(destDir);
                //如果源目录不存在
                if (!source.Exists)
                {
                    return;
                }

                //如果目标目录不存在
                if (!destination.Exists)
                {
                    destination.Create();
                }

                FileInfo[] files_source = source.GetFiles();
                
                if (files_source != null)
                {
                    string destfilePath = String.Empty; 
                    //复制文件
                    for (int i = 0; i < files_source.Length; i++)
                    {
                        destfilePath = Path.Combine(destination.FullName, files_source[i].Name); 
                        if(!File.Exists(destfilePath) && files_source[i].FullName != destfilePath)
                            File.Copy(files_source[i].FullName,destfilePath, true);
                    }
                }
                
                DirectoryInfo[] subdir = source.GetDirectories();
                //复制子目录
                if (subdir != null)
                {
                    for (int i = 0; i < subdir.Length; i++)
                    {
                        CopyFilesByDir(subdir[i].FullName, Path.Combine(destination.FullName, subdir[i].Name));
                    }
                }
            }
        }
       
    }
}
