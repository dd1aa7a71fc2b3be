/*
 * Shows native file, multi-file, save and folder dialogs owned by the main window, and returns the
 * chosen paths. Every public entry point first runs the onPrevFilePicker hook, then opens its
 * dialog. The two open pickers pass the result through CheckFileExtension, which rebuilds the
 * allowed extensions from the filter string and reports the paths whose extension is not among
 * them. The single picker then discards its pick, and the multi picker drops only the reported
 * paths. The folder browser calls the shell API directly with unmanaged buffers, and it frees them
 * all before returning.
 */
namespace EltaTix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using _FilePickerComponent;
    using SylaTec;
    using UnityEngine;

    /// <summary>
    /// Holds only static members, so the hook set in onPrevFilePicker is shared by every dialog
    /// opened through this class.
    /// </summary>
    internal class FilePickerUtility
    {
        /// <summary>
        /// 打开文件选择器之前的回调
        /// </summary>
        public static Action onPrevFilePicker;

        /// <summary>
        /// 打开单文件选择器
        /// </summary>
        /// <param name="fileFilter">文件过滤列表, 格式为：文件类型描述\0文件类型;...\0\0 </param>
        /// <param name="defaultPath">默认路径</param>
        /// <param name="title">标题</param>
        /// <returns>文件名</returns>
        public static string OpenFilePicker(string fileFilter, string defaultPath = "", string title = "选择文件")
        {
            OnPrevFilePicker();
            // A new picker is created for each call with AppManager.MainWindowHandle as owner, so
            // no picker state carries over between dialogs.
            FilePicker fp = new FilePicker(AppManager.MainWindowHandle);
            string filePath = fp.OpenFilePicker(fileFilter, defaultPath, title);
            // Any non-empty rejection list means the single chosen file failed the filter; a null
            // list means it passed, had no extension, or nothing was picked.
            List<string> checkFileInfo = CheckFileExtension(filePath, fileFilter);
            if (checkFileInfo != null && checkFileInfo.Count > 0)
            {
                // The dialog's answer is replaced wholesale: a wrong-extension pick comes back to
                // the caller the same as a cancelled dialog.
                filePath = string.Empty;
            }

            return filePath;
        }

        /// <summary>
        /// 打开多文件选择器
        /// </summary>
        /// <param name="fileFilter">文件过滤列表, 格式为：文件类型描述\0文件类型;...\0\0 </param>
        /// <param name="defaultPath">默认路径</param>
        /// <param name="title">标题</param>
        /// <returns>文件名列表</returns>
        public static string[] OpenMultiFilesPicker(string fileFilter, string defaultPath = "", string title = "选择文件")
        {
            OnPrevFilePicker();
            FilePicker fp = new FilePicker(AppManager.MainWindowHandle);

            string[] filePaths = fp.OpenMultiFilesPicker(fileFilter, defaultPath, title);

            // The filter is checked again here because the dialog's own filtering is not relied
            // upon; the result lists only the paths to drop.
            List<string> checkFilesInfo = CheckFileExtension(filePaths, fileFilter);
            if (checkFilesInfo != null && checkFilesInfo.Count > 0)
            {
                List<string> cachePaths = new List<string>();
                // Rebuilds the array in the original order, skipping every rejected path; a path
                // listed twice in the dialog result is dropped both times, since the check
                // compares by string.
                for (int i = 0; i < filePaths.Length; i++)
                {
                    if (!checkFilesInfo.Contains(filePaths[i]))
                    {
                        cachePaths.Add(filePaths[i]);
                    }
                }

                filePaths = cachePaths.ToArray();
            }

            // When no path was rejected the dialog's array is returned as is, including a null or
            // empty one.
            return filePaths;
        }

        /// <summary>
        /// 打开文件保存选择器
        /// </summary>
        public static string SaveFilePicker(string fileFilter, string fileName, string defaultExtension, string defaultPath = "", string title = "保存文件")
        {
            OnPrevFilePicker();
            FilePicker fp = new FilePicker(AppManager.MainWindowHandle);

            // Unlike the open pickers, the saved name is not checked against the filter's
            // extensions.
            return fp.SaveFilePicker(fileFilter, fileName, defaultExtension, defaultPath, title);
        }

        private static void OnPrevFilePicker()
        {
            // The null check lets the pickers work when no hook has been registered.
            if (onPrevFilePicker != null)
            {
                onPrevFilePicker();
            }
        }

        /// <summary>
        /// Returns null when nothing is rejected or when either input is empty, and otherwise a
        /// one-element list holding filePath; callers therefore test both null and Count.
        /// </summary>
        private static List<string> CheckFileExtension(string filePath, string fileFilter)
        {
            List<string> checkStringList = null;

            if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrEmpty(fileFilter))
            {
                // Splits the double-null-terminated filter, e.g. "Images\0*.png;*.JPG\0\0" becomes
                // "Images", "*.png;*.JPG", "", "".
                string[] spliteStr = fileFilter.Split(new string[] { "\0" }, StringSplitOptions.None);

                if (spliteStr != null && spliteStr.Length != 0)
                {
                    List<string> validateExes = new List<string>();

                    for (int i = 0; i < spliteStr.Length; i++)
                    {
                        // Only pattern segments start with "*.", so descriptions and the trailing
                        // empty pieces are skipped.
                        if (spliteStr[i].StartsWith("*."))
                        {
                            // Each pattern is separated by ";" and must have no surrounding
                            // spaces, because the next step strips exactly one leading character.
                            string[] arr = spliteStr[i].Split(new string[] { ";" }, StringSplitOptions.None);
                            if (arr != null && arr.Length != 0)
                            {
                                for (int j = 0; j < arr.Length; j++)
                                {
                                    // Removing the leading "*" and lowercasing turns "*.png;*.JPG"
                                    // into ".png" and ".jpg", which is the form Path.GetExtension
                                    // returns.
                                    validateExes.Add(arr[j].Substring(1).ToLower());
                                }
                            }
                        }
                    }

                    // Lowercasing makes the match case-insensitive: "photo.PNG" yields ".png" and
                    // passes against the example filter above.
                    string currFileExtension = Path.GetExtension(filePath).ToLower();
                    // A file without an extension yields an empty string and is never rejected.
                    if (!string.IsNullOrEmpty(currFileExtension))
                    {
                        // A "*.*" pattern becomes ".*" and accepts every extension; otherwise
                        // "notes.txt" gives ".txt", which is not in the list, so the path is
                        // rejected.
                        if (!validateExes.Contains(currFileExtension) && !validateExes.Contains(".*"))
                        {
                            if (checkStringList == null)
                            {
                                checkStringList = new List<string>();
                            }

                            checkStringList.Add(filePath);
                        }
                    }
                }
            }

            return checkStringList;
        }

        /// <summary>
        /// Same filter parsing as the single-path overload, but every path is tested and each
        /// rejected one is collected in order.
        /// </summary>
        private static List<string> CheckFileExtension(string[] filePaths, string fileFilter)
        {
            List<string> checkStringList = null;

            // A null or empty array, or an empty filter, returns null, so the caller keeps the
            // dialog result unchanged.
            if (filePaths != null && filePaths.Length != 0 && !string.IsNullOrEmpty(fileFilter))
            {
                string[] spliteStr = fileFilter.Split(new string[] { "\0" }, StringSplitOptions.None);
                if (spliteStr != null && spliteStr.Length != 0)
                {
                    List<string> validateExes = new List<string>();

                    for (int i = 0; i < spliteStr.Length; i++)
                    {
                        if (spliteStr[i].StartsWith("*."))
                        {
                            string[] arr = spliteStr[i].Split(new string[] { ";" }, StringSplitOptions.None);
                            if (arr != null && arr.Length != 0)
                            {
                                for (int j = 0; j < arr.Length; j++)
                                {
                                    validateExes.Add(arr[j].Substring(1).ToLower());
                                }
                            }
                        }
                    }

                    for (int i = 0; i < filePaths.Length; i++)
                    {
                        string path = filePaths[i];
                        string currFileExtension = Path.GetExtension(path).ToLower();
                        // As with the single path, entries without an extension are kept.
                        if (!string.IsNullOrEmpty(currFileExtension))
                        {
                            if (!validateExes.Contains(currFileExtension) && !validateExes.Contains(".*"))
                            {
                                if (checkStringList == null)
                                {
                                    checkStringList = new List<string>();
                                }

                                checkStringList.Add(path);
                            }
                        }
                    }
                }
            }

            return checkStringList;
        }

        /// <summary>
        /// 打开文件夹选择窗口
        /// </summary>
        /// <param name="defaultPath">默认路径</param>
        /// <param name="title">标题</param>
        /// <returns>文件夹路径</returns>
        public static string OpenBrowseForFolder(string defaultPath, string title = "")
        {
            OnPrevFilePicker();
            string folder = string.Empty;
            // Sizes both the display-name buffer and the path StringBuilder below.
            int MAX_PATH = 40000;

            BrowseInfo bi = new BrowseInfo();

            // Set the buffer to receive the display name of the 
            // folder selected by the user.
            bi.pszDisplayName = Marshal.AllocHGlobal(MAX_PATH);

            // Set the flags to specify the required return value.
            // Only file system folders, with edit box and the new dialog style.
            bi.ulFlags = BrowseFlags.BIF_RETURNONLYFSDIRS | BrowseFlags.BIF_EDITBOX | BrowseFlags.BIF_NEWDIALOGSTYLE;

            // Set the title of the dialog.
            string openFolderTitle = title;

            // The title is copied to unmanaged memory because the shell struct takes a pointer; it
            // is freed at the end.
            bi.lpszTitle = Marshal.StringToHGlobalAuto(openFolderTitle);
            // Owning the dialog with the main window keeps it tied to that window rather than
            // floating independently.
            bi.hWndOwner = AppManager.MainWindowHandle;

            // Invoke the dialog
            IntPtr browseForFolder = WindowsAPI.SHBrowseForFolder(ref bi);
            // A zero result means the user cancelled, so folder stays empty.
            if (browseForFolder != IntPtr.Zero)
            {
                StringBuilder strBuf = new StringBuilder(MAX_PATH);

                // Returns zero when the chosen item has no file-system path, which also leaves
                // folder empty.
                if (WindowsAPI.SHGetPathFromIDList(browseForFolder, strBuf) != 0)
                {
                    folder = strBuf.ToString();
                }

                // The item list returned by SHBrowseForFolder is allocated by the shell's COM task
                // allocator, so it is released with FreeCoTaskMem.
                Marshal.FreeCoTaskMem(browseForFolder);
            }

            // The unmanaged buffers are freed whether or not a folder was picked.
            if (bi.pszDisplayName != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(bi.pszDisplayName);
            }

            if (bi.lpszTitle != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(bi.lpszTitle);
            }

            if (bi.lParam != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(bi.lParam);
            }

            // An empty string signals cancel or a folder without a file-system path.
            return folder;
        }

        /// <summary>
        /// Browse Flags from https://msdn.microsoft.com/en-us/library/windows/desktop/bb773205(v=vs.85).aspx
        /// </summary>
        internal class BrowseFlags
        {
            /// <summary>
            /// BIF_DEFAULT
            /// </summary>
            public const int BIF_DEFAULT = 0;

            /// <summary>
            /// BIF_BROWSEFORCOMPUTER
            /// </summary>
            public const int BIF_BROWSEFORCOMPUTER = 0x1000;

            /// <summary>
            /// BIF_BROWSEFORPRINTER
            /// </summary>
            public const int BIF_BROWSEFORPRINTER = 0x2000;

            /// <summary>
            /// BIF_BROWSEINCLUDEFILES
            /// </summary>
            public const int BIF_BROWSEINCLUDEFILES = 0x4000;

            /// <summary>
            /// BIF_BROWSEINCLUDEURLS
            /// </summary>
            public const int BIF_BROWSEINCLUDEURLS = 0x0080;

            /// <summary>
            /// BIF_DONTGOBELOWDOMAIN
            /// </summary>
            public const int BIF_DONTGOBELOWDOMAIN = 0x0002;

            /// <summary>
            /// BIF_EDITBOX
            /// </summary>
            public const int BIF_EDITBOX = 0x0010;

            /// <summary>
            /// BIF_NEWDIALOGSTYLE
            /// </summary>
            public const int BIF_NEWDIALOGSTYLE = 0x0040;

            /// <summary>
            /// BIF_NONEWFOLDERBUTTON
            /// </summary>
            public const int BIF_NONEWFOLDERBUTTON = 0x0200;

            /// <summary>
            /// BIF_RETURNFSANCESTORS
            /// </summary>
            public const int BIF_RETURNFSANCESTORS = 0x0008;

            /// <summary>
            /// BIF_RETURNONLYFSDIRS
            /// </summary>
            public const int BIF_RETURNONLYFSDIRS = 0x0001;

            /// <summary>
            /// BIF_SHAREABLE
            /// </summary>
            public const int BIF_SHAREABLE = 0x8000;

            /// <summary>
            /// BIF_STATUSTEXT
            /// </summary>
            public const int BIF_STATUSTEXT = 0x0004;

            /// <summary>
            /// BIF_UAHINT
            /// </summary>
            public const int BIF_UAHINT = 0x0100;

            /// <summary>
            /// BIF_VALIDATE
            /// </summary>
            public const int BIF_VALIDATE = 0x0020;

            /// <summary>
            /// BIF_NOTRANSLATETARGETS
            /// </summary>
            public const int BIF_NOTRANSLATETARGETS = 0x0400;
        }
    }
}
