using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace _FilePickerComponent
{
    // The Windows common file dialogs (comdlg32), owned by a window. Filters have the form
    // "description\0patterns\0...". A cancelled dialog gives an empty result.
    public class FilePicker
    {
        private const int OFN_OVERWRITEPROMPT = 0x2;
        private const int OFN_NOCHANGEDIR = 0x8;
        private const int OFN_ALLOWMULTISELECT = 0x200;
        private const int OFN_PATHMUSTEXIST = 0x800;
        private const int OFN_FILEMUSTEXIST = 0x1000;
        private const int OFN_EXPLORER = 0x80000;
        // Characters of the buffer that receives the chosen path(s).
        private const int MaxFile = 32 * 1024;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class OpenFileName
        {
            public int lStructSize = Marshal.SizeOf(typeof(OpenFileName));
            public IntPtr hwndOwner;
            public IntPtr hInstance;
            public string lpstrFilter;
            public string lpstrCustomFilter;
            public int nMaxCustFilter;
            public int nFilterIndex;
            public IntPtr lpstrFile;
            public int nMaxFile;
            public string lpstrFileTitle;
            public int nMaxFileTitle;
            public string lpstrInitialDir;
            public string lpstrTitle;
            public int Flags;
            public short nFileOffset;
            public short nFileExtension;
            public string lpstrDefExt;
            public IntPtr lCustData;
            public IntPtr lpfnHook;
            public string lpTemplateName;
            public IntPtr pvReserved;
            public int dwReserved;
            public int FlagsEx;
        }

        [DllImport("Comdlg32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

        [DllImport("Comdlg32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetSaveFileName([In, Out] OpenFileName ofn);

        private readonly IntPtr _owner;

        public FilePicker(IntPtr owner)
        {
            _owner = owner;
        }

        public string OpenFilePicker(string fileFilter, string defaultPath, string title)
        {
            string[] files = Show(false, fileFilter, string.Empty, null, defaultPath, title,
                OFN_EXPLORER | OFN_FILEMUSTEXIST | OFN_PATHMUSTEXIST | OFN_NOCHANGEDIR);
            return files.Length > 0 ? files[0] : string.Empty;
        }

        public string[] OpenMultiFilesPicker(string fileFilter, string defaultPath, string title)
        {
            return Show(false, fileFilter, string.Empty, null, defaultPath, title,
                OFN_EXPLORER | OFN_FILEMUSTEXIST | OFN_PATHMUSTEXIST | OFN_NOCHANGEDIR | OFN_ALLOWMULTISELECT);
        }

        public string SaveFilePicker(string fileFilter, string fileName, string defaultExtension, string defaultPath, string title)
        {
            string[] files = Show(true, fileFilter, fileName, defaultExtension, defaultPath, title,
                OFN_EXPLORER | OFN_PATHMUSTEXIST | OFN_NOCHANGEDIR | OFN_OVERWRITEPROMPT);
            return files.Length > 0 ? files[0] : string.Empty;
        }

        private string[] Show(bool save, string filter, string fileName, string defaultExtension, string defaultPath, string title, int flags)
        {
            OpenFileName ofn = new OpenFileName();
            ofn.hwndOwner = _owner;
            ofn.lpstrFilter = filter;
            ofn.nFilterIndex = 1;
            ofn.nMaxFile = MaxFile;
            ofn.lpstrFile = Marshal.AllocHGlobal(MaxFile * 2);
            ofn.lpstrInitialDir = defaultPath;
            ofn.lpstrTitle = title;
            ofn.lpstrDefExt = defaultExtension;
            ofn.Flags = flags;
            try
            {
                // The buffer starts with the proposed file name, or empty.
                char[] initial = ((fileName ?? string.Empty) + "\0").ToCharArray();
                Marshal.Copy(initial, 0, ofn.lpstrFile, Math.Min(initial.Length, MaxFile));
                bool picked = save ? GetSaveFileName(ofn) : GetOpenFileName(ofn);
                if (!picked)
                {
                    return new string[0];
                }
                return ReadFiles(ofn.lpstrFile);
            }
            finally
            {
                Marshal.FreeHGlobal(ofn.lpstrFile);
            }
        }

        // One path, or with multi-select "folder\0name\0name\0\0": the names are joined to the folder.
        private static string[] ReadFiles(IntPtr buffer)
        {
            char[] chars = new char[MaxFile];
            Marshal.Copy(buffer, chars, 0, MaxFile);
            List<string> parts = new List<string>();
            int start = 0;
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] != '\0')
                {
                    continue;
                }
                if (i == start)
                {
                    break;
                }
                parts.Add(new string(chars, start, i - start));
                start = i + 1;
            }
            if (parts.Count <= 1)
            {
                return parts.ToArray();
            }
            List<string> files = new List<string>();
            for (int i = 1; i < parts.Count; i++)
            {
                files.Add(Path.Combine(parts[0], parts[i]));
            }
            return files.ToArray();
        }
    }
}
