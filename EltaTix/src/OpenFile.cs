using System;
using System.IO;
using GalroRo;
using PriviZo.PPTFile;
using SylaTec.LO;

namespace EltaTix
{
    // The editor's file opening: ValsaRo.OpenFile's checks and parsing, plus the feedback when a file is not
    // opened, opening at a page, and stopping a parse still running.
    public class OpenFile : ValsaRo.OpenFile
    {
        // Raised with the reason when Open does not open the file (already open, missing, unknown type, no parser).
        public static event Action<string> OpenFileIgnoreFeedback;

        public new static string Open(string filePath, Action beforeOpenCallBack = null, params object[] args)
        {
            // A file still opening counts as open already: it is not opened twice.
            // A path given but not on disk is reported (ValsaRo.OpenFile passes it over silently).
            string errorMsg = FileOpeningCache.Instance.Contains(filePath)
                ? "已经打开该文档"
                : !string.IsNullOrEmpty(filePath) && !File.Exists(filePath)
                ? "本地文件不存在"
                : ValsaRo.OpenFile.Open(filePath, beforeOpenCallBack, args);
            if (!string.IsNullOrEmpty(errorMsg) && OpenFileIgnoreFeedback != null)
            {
                OpenFileIgnoreFeedback(errorMsg);
            }
            return errorMsg;
        }

        // Opens the file at once at the given page (a .pptx is parsed from that page), then calls back.
        public static string OpenSync(string filePath, Action openedCallBack, int pageIndex)
        {
            string errorMsg = Open(filePath, null, pageIndex);
            if (openedCallBack != null)
            {
                openedCallBack();
            }
            return errorMsg;
        }

        // Stops the parse of a file still being opened.
        public static void StopOpen(string filePath)
        {
            FileInstance file = FileManager.Instance.GetFile(filePath);
            if (file != null)
            {
                LOParseManager.Instance.StopParse(file);
            }
        }
    }
}
