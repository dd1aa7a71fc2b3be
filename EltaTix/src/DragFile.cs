using System.Collections.Generic;
using PriviZo.DragFile;

namespace EltaTix
{
    // Dropping files on the editor window: presentations are opened, other files inserted as items
    // (InsertMultiFiles).
    public static class DragFile
    {
        public static void Register()
        {
            DragFileManager.Instance.Register(AppManager.MainWindowHandle, OnDropFiles);
        }

        public static void Release()
        {
            DragFileManager.Instance.Release();
        }

        private static void OnDropFiles(List<string> files)
        {
            InsertMultiFiles.Instance.Insert(files);
        }
    }
}
