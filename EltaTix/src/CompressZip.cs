/*
 * Packs a list of file and directory paths into a new zip archive with SharpZipLib. The archive is
 * created, every entry is queued between BeginUpdate and CommitUpdate, and the entries are written
 * on commit. Paths that are neither an existing file nor an existing directory are skipped without
 * notice. Any failure surfaces as a plain Exception that carries only the original message;
 * otherwise the method returns true.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

namespace EltaTix
{
    /// <summary>
    /// 压缩zip工具类
    /// </summary>
    class CompressZip
    {
        /// <summary>
        ///  多文件压缩
        /// </summary>
        /// <param name="list">文件路径集合</param>
        /// <param name="strZipName">生成的压缩文件路径</param>
        /// <returns></returns>
        public static bool CompressMulti(List<string> list, string strZipName)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            if (string.IsNullOrEmpty(strZipName))
            {
                throw new ArgumentNullException(strZipName);
            }

            try
            {
                using (ZipFile z = ZipFile.Create(strZipName))
                {
                    // Entries added after this are only queued, and CommitUpdate below writes them
                    // into the archive.
                    z.BeginUpdate();

                    foreach (string f in list)
                    {
                        if (Directory.Exists(f))
                        {
                            // Adds an entry for the directory itself; this loop does not add the
                            // files inside it.
                            z.AddDirectory(f);
                        }

                        if (File.Exists(f))
                        {
                            // Stored under its bare file name, so the folder structure is dropped:
                            // a path ending in docs\a.pptx becomes the entry a.pptx.
                            z.Add(f, Path.GetFileName(f));  // 相对路径
                        }
                    }

                    z.CommitUpdate();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return true;
        }
    }
}
