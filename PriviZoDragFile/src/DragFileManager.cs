using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace PriviZo.DragFile
{
    // Files dropped on the application window (Windows only): the window accepts drops while the drag
    // state is on, and each drop's paths go to the registered callback.
    public class DragFileManager
    {
        private static DragFileManager _instance;
        private static readonly object locker = new object();

        public static DragFileManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new DragFileManager();
                        }
                    }
                }
                return _instance;
            }
        }

        [DllImport("Shell32.dll")]
        private static extern void DragAcceptFiles(IntPtr hWnd, bool fAccept);

        [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
        private static extern uint DragQueryFile(IntPtr hDrop, uint iFile, StringBuilder lpszFile, int cch);

        [DllImport("Shell32.dll")]
        private static extern void DragFinish(IntPtr hDrop);

        private IntPtr _hWnd = IntPtr.Zero;
        private Action<List<string>> _onDropFiles;
        private bool _dragEnabled;

        private DragFileManager()
        {
        }

        public void Register(IntPtr hWnd, Action<List<string>> onDropFiles)
        {
            _hWnd = hWnd;
            _onDropFiles = onDropFiles;
            SetDragState(true);
        }

        public void Release()
        {
            SetDragState(false);
            _onDropFiles = null;
        }

        // Off while presenting: the window then takes no drops.
        public void SetDragState(bool enable)
        {
            _dragEnabled = enable;
            if (_hWnd != IntPtr.Zero)
            {
                DragAcceptFiles(_hWnd, enable);
            }
        }

        // WM_DROPFILES: reads the dropped paths from the drop handle and frees it.
        public void DropFiles(IntPtr hDrop)
        {
            List<string> files = new List<string>();
            uint count = DragQueryFile(hDrop, 0xFFFFFFFF, null, 0);
            for (uint i = 0; i < count; i++)
            {
                int length = (int)DragQueryFile(hDrop, i, null, 0);
                StringBuilder path = new StringBuilder(length + 1);
                DragQueryFile(hDrop, i, path, path.Capacity);
                files.Add(path.ToString());
            }
            DragFinish(hDrop);
            if (_dragEnabled && _onDropFiles != null && files.Count > 0)
            {
                _onDropFiles(files);
            }
        }
    }
}
