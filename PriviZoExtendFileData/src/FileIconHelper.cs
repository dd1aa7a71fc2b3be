/*
 * Turns a file path into a Unity Texture2D of the file's shell icon, cached per lowercased
 * extension. The texture method first checks that the file exists, then looks up the cache while
 * holding a lock on the dictionary. On a cache miss it calls the Icon overload, which asks
 * Shell32's SHGetFileInfo for an icon handle. The icon is then converted to a bitmap, encoded as
 * PNG and loaded into a texture. One shared instance is created lazily behind a double-checked
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Icon = System.Drawing.Icon;
using Debug = UnityEngine.Debug;


namespace PriviZo.ExtendFileData
{
    /// <summary>
    /// 获取一些win32接口
    /// </summary>
    internal class FileIconHelper
    {
        #region struct 结构体
        /// <summary>
        /// The field layout matches what SHGetFileInfo fills in, and the fixed string lengths set
        /// the marshalled size that is passed as cbfileInfo.
        /// </summary>
        private struct SHFILEINFO
        {
            /// <summary>
            /// The argument is ignored; the constructor only zeroes the handle, index and
            /// attributes and empties both strings.
            /// </summary>
            public SHFILEINFO(bool b)
            {
                hIcon = IntPtr.Zero;
                iIcon = 0;
                dwAttributes = 0;
                szDisplayName = "";
                szTypeName = "";
            }
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }
        #endregion

        #region enum 枚举
        /// <summary>
        /// The values are combined with OR. LargeIcon is zero, so it adds no bit, and a large icon
        /// results whenever SmallIcon is absent.
        /// </summary>
        private enum SHGFI : int
        {
            /// <summary>
            /// get icon
            /// </summary>
            Icon = 0x000000100,
            /// <summary>
            /// get display name
            /// </summary>
            DisplayName = 0x000000200,
            /// <summary>
            /// get type name
            /// </summary>
            Typename = 0x000000400,
            /// <summary>
            /// get system icon index
            /// </summary>
            SysIconIndex = 0x000004000,
            /// <summary>
            /// get large icon
            /// </summary>
            LargeIcon = 0x000000000,
            /// <summary>
            /// get small icon
            /// </summary>
            SmallIcon = 0x000000001,
            /// <summary>
            /// use passed dwFileAttribute
            /// </summary>
            UseFileAttributes = 0x000000010,
        }
        #endregion

        private static FileIconHelper instance = null;
        private static readonly object locker = new object();
        internal static FileIconHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        // This second check, made inside the lock, stops two threads that both saw
                        // null from each creating an instance.
                        if (instance == null)
                        {
                            instance = new FileIconHelper();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Entries are keyed by lowercased extension, so a.TXT and b.txt share one texture. Entries
        /// are only ever added or replaced, never removed.
        /// </summary>
        private Dictionary<string, Texture2D> dicIcons = new Dictionary<string, Texture2D>();
        private FileIconHelper() { }

        /// <summary>
        /// 获取图标
        /// </summary>
        /// <param name="filePath"></param>
        public Texture2D GetFileIcon(string filePath)
        {
            Texture2D texture = null;
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                lock (dicIcons)
                {
                    bool refresh = true;
                    string lName = Path.GetExtension(filePath).ToLower();
                    // Unity overloads == for its objects, so a null or destroyed texture counts as
                    // a miss and is rebuilt.
                    if (dicIcons.ContainsKey(lName) && dicIcons[lName] != null)
                    {
                        refresh = false;
                        texture = dicIcons[lName];
                    }

                    if (refresh)
                    {
                        try
                        {
                            // Any exception during the conversion is swallowed by the empty catch
                            // below, and the cache is then left unchanged.
                            Icon ico = GetFileIcon(filePath, true);
                            if (ico != null)
                            {
                                Bitmap bitmap = ico.ToBitmap();
                                ico.Dispose();
                                // With no argument, MakeTransparent treats the colour of the
                                // bitmap's lower-left pixel as transparent.
                                bitmap.MakeTransparent();
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    bitmap.Save(stream, ImageFormat.Png);
                                    // The starting size only seeds the texture; LoadImage resizes
                                    // it to match the decoded PNG.
                                    texture = new Texture2D(bitmap.Width, bitmap.Height);
                                    texture.LoadImage(stream.ToArray());
                                    texture.Apply();
                                }

                                dicIcons[lName] = texture;
                            }
                        }
                        catch { }
                    }
                }
            }

            return texture;
        }

        [DllImport("Shell32.dll")]
        private static extern int SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHFILEINFO psfi,
                                                uint cbfileInfo, SHGFI uFlags);

        /// <summary>
        /// 通过扩展名创建文件的图片对象
        /// </summary>
        /// <param name="fileName">文件的绝对路径</param>
        public Icon GetFileIcon(string fileName, bool largeIcon)
        {
            SHFILEINFO shfi = new SHFILEINFO(true);
            int shSize = Marshal.SizeOf(shfi);

            // For example, largeIcon true gives 0x100 | 0x0 | 0x10 = 0x110, and false gives 0x111.
            SHGFI flag = largeIcon ? SHGFI.Icon | SHGFI.LargeIcon | SHGFI.UseFileAttributes :
                                 SHGFI.Icon | SHGFI.SmallIcon | SHGFI.UseFileAttributes;
            // UseFileAttributes makes the shell pick the icon from the name and the passed
            // attributes. The return value is ignored, so hIcon keeps the IntPtr.Zero set by the
            // constructor unless the call fills it.
            SHGetFileInfo(fileName, 256, out shfi, (uint)shSize, flag);

            System.Drawing.Icon icon = Icon.FromHandle(shfi.hIcon);
            //得到来文件的图标
            return icon;
        }
    }
}
