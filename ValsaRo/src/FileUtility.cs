using SylaTec;
using UnityEngine;
using GalroRo;
using PriviZo.PPTFile;

namespace ValsaRo
{
    class FileUtility
    {
        static string OpenedPPTFilePath = string.Empty;

        public static void SetOpenedPPTPath(string path)
        {
            OpenedPPTFilePath = path;
        }

        /// <summary>
        /// 打开一个ppt文件
        /// </summary>
        /// <param name="filePath"></param>
        public static void OpenPPTFile(string filePath)
        {
            // A path equal to the last opened one counts as already open: nothing is closed or
            // reopened, and only the page view is shown again.
            bool isOOXMLFile = OpenedPPTFilePath == filePath;

            //在打开新文件之前，关闭旧的文件
            if (!isOOXMLFile)
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    FileManager.Instance.CloseFile(FileManager.Instance.CurrentFile);
                }
            }

            DlgFilePageView dlg = UIManager.Instance.Open<DlgFilePageView>();
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            // If DlgMain does not exist, the page view is opened but not attached.
            dlgMain?.AddDlgToMainContainer(dlg);

            if (!isOOXMLFile)
            {
                // The path is recorded before the open is tried and cleared again if the open
                // fails and the file is not open, so a later call with the same path tries the
                // open again.
                SetOpenedPPTPath(filePath);
                string errorMsg = OpenFile.Open(filePath);
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    if (FileManager.Instance.GetFile(filePath) == null)
                        SetOpenedPPTPath(string.Empty);
                    LogHelper.Log(errorMsg, LogHelper.LogType.UserOperation);
                }
            }
        }
    }
}
