/*
 * Static helpers for emptying or deleting directory trees and for writing or reading whole text
 * files as UTF-8. Errors are logged to the Unity console and not rethrown. The delete and write
 * paths catch all exceptions, but the read path catches only IOException. After a failure, callers
 * get no return value or get an empty string.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace EltaTix
{
    public class FileIOHelper
    {
        /// <summary>
        /// Deletes files one by one, so a failing file is logged and skipped without stopping the
        /// rest. It then recurses into each subdirectory before removing the directory itself. With
        /// isDeleteDirectory false, every file in the tree is removed but all directories are left
        /// in place. Exceptions from listing the directory are not caught.
        /// </summary>
        public static void DeleteDirectoryContent(string directoryPath, bool isDeleteDirectory = true)
        {
            if (!string.IsNullOrEmpty(directoryPath) && Directory.Exists(directoryPath))
            {
                //删除文件
                string[] files = Directory.GetFiles(directoryPath);
                if (files != null && files.Length > 0)
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        try
                        {
                            File.Delete(files[i]);
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log("## Uni Output ## cls:IOHelper func:DeleteDirectoryContent info: delete file exception " + e.StackTrace);
                        }
                    }
                }
                //删除文件夹
                string[] directories = Directory.GetDirectories(directoryPath);
                if (directories != null && directories.Length > 0)
                {
                    for (int j = 0; j < directories.Length; j++)
                    {
                        DeleteDirectoryContent(directories[j], isDeleteDirectory);
                    }
                }
                if (isDeleteDirectory)
                {
                    try
                    {
                        // The second argument equals isDeleteDirectory and is true on this branch,
                        // so the delete is recursive and also removes anything the per-file pass
                        // could not.
                        Directory.Delete(directoryPath, isDeleteDirectory);
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log("## Uni Output ## cls:IOHelper func:DeleteDirectoryContent info: delete dir exception " + e.StackTrace);
                    }
                }
            }
            return;
        }
        //写
        public static void FileWrite(string path,string data)
        {
            Debug.Log("pathasd start:" + path);
            try
            {
                using (FileStream aFile = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    StreamWriter sw = new StreamWriter(aFile, Encoding.UTF8);
                    sw.WriteLine(data);
                    sw.Close();
                    aFile.Close();
                }
            }
            catch (System.Exception err)
            {
                Debug.LogError(err);
            }
            Debug.Log("pathasd END:" + path);
        }
        //读
        public static string FileRead(string path)
        {
            string data = string.Empty;
            FileInfo aFile = new FileInfo(path);
            if (!aFile.Exists)
            {
                return string.Empty;
            }
            try
            {
                using (FileStream LoadLog = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    System.IO.StreamReader streamReader = new System.IO.StreamReader(LoadLog, Encoding.UTF8);
                    data = streamReader.ReadToEnd();
                    streamReader.Close();
                    LoadLog.Close();
                }
            }
            catch (IOException ex)
            {
                Debug.LogError("ReadCategorice: " + ex.Message);
            }
            return data;
        }
    }
}
