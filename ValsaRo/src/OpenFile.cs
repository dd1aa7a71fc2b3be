/*
 * Opens .pptx and .3dpx files. Open checks the path and extension and switches to the file if it
 * is already open. It refuses .pptx while the parser is not enabled, and otherwise runs the
 * optional callback and calls DoOpen. DoOpen sends .pptx to the parser with an optional page index
 * and .3dpx to FileManager. Open reports problems as a returned message string rather than by
 * throwing.
 */
using GalroRo;
using SylaTec;
using SylaTec.LO;
using PriviZo.PPTFile;
using System;
using System.IO;

namespace ValsaRo
{
    public class OpenFile
    {
        private static object locker = new object();

        /// <summary>
        /// 打开一个文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="beforeOpenCallBack">一个文件被打开之前，执行的回调</param>
        public static string Open(string filePath, Action beforeOpenCallBack = null, params object[] args)
        {
            // An empty result means no error; a null, empty or nonexistent path also returns it
            // unchanged.
            string errorMsg = string.Empty;
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                string extension = Path.GetExtension(filePath);
                bool isOfficeOrigin = false;
                bool isCanOpen = false;
                if (".pptx".Equals(extension, StringComparison.OrdinalIgnoreCase))
                {
                    isOfficeOrigin = true;
                    isCanOpen = true;
                }
                else if (extension.Equals(".3dpx", StringComparison.OrdinalIgnoreCase))
                {
                    isCanOpen = true;
                }

                if (isCanOpen)
                {
                    // An already open file becomes current, but the caller still gets a non-empty
                    // message, so callers cannot treat every non-empty result as a failed open.
                    FileInstance file = FileManager.Instance.GetFile(filePath);
                    if (file != null)
                    {
                        FileManager.Instance.SwitchCurrentFile(file);
                        errorMsg = "已经打开该文档";
                    }
                    else
                    {
                        // Only .pptx depends on the parser being enabled; .3dpx opens without it.
                        if (isOfficeOrigin && !LOParseManager.Instance.IsEnable)
                        {
                            isCanOpen = false;
                        }

                        if (isCanOpen)
                        {
                            //回调
                            if (beforeOpenCallBack != null)
                            {
                                // The callback runs only when a real open follows, never for
                                // already-open or rejected files.
                                beforeOpenCallBack();
                            }

                            DoOpen(filePath, args);
                        }
                        else
                        {
                            errorMsg = "不能打开该文档，解析器未初始化";
                        }
                    }

                }
                else
                {
                    errorMsg = "不能打开该文档，未知文件";
                }
            }
            return errorMsg;
        }

        private static void DoOpen(string filePath, params object[] args)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                // On mobile the existence check is skipped here; Open has checked it already.
                if (File.Exists(filePath) || PlatformUtility.IsMobile)
                {
                    string extension = Path.GetExtension(filePath);
                    //office ppt
                    if (".pptx".Equals(extension, StringComparison.OrdinalIgnoreCase))
                    {
                        // Stays -1 without args. If args[0] does not parse, TryParse sets it to 0:
                        // "3" gives page 3 and "abc" gives 0, not -1.
                        int pageIndex = -1;
                        if (args != null && args.Length > 0)
                        {
                            int.TryParse(args[0].ToString(), out pageIndex);
                        }
                        LOParseManager.Instance.StartParse(filePath,false,pageIndex);
                    }
                    //我们自己的ppt
                    else if (extension.Equals(".3dpx", StringComparison.OrdinalIgnoreCase))
                    {
                        FileManager.Instance.Open(filePath);
                    }
                    else
                    {
                        FileManager.Instance.Create(true);
                    }
                }
            }
        }
    }
}
