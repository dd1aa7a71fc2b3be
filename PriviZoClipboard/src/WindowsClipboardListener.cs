/*
 * Connects the Windows system clipboard to ClipboardManager through native functions in the
 * ClipboardWin library. Initialize registers a managed callback with the native side, and
 * OnClipboardChanged turns each buffer the callback receives into a text, image or file-list item.
 * Each item is passed to ClipboardManager.Instance.Add, so it replaces whatever was on the
 * in-process clipboard. On platforms other than the Windows editor and player, Initialize and
 * Destory do nothing, and every native error is caught and logged.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using PriviZo;
using UnityEngine;
using PriviZo.Clipboard;

namespace PriviZo.Clipboard
{
    internal class WindowsClipboardListener
    {
        private static WindowsClipboardListener instance = null;

        private static readonly object locker = new object();

        #region native DLL API

        /// <summary>
        /// 委托，用于传入Native传出的数据
        /// </summary>
        /// <param name="content"></param>
        /// <param name="type"></param>
        /// <param name="length"></param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnClipboardChangedDelegate(IntPtr content,int type,int length);

        /// <summary>
        /// 剪切板变化监听
        /// </summary>
        public OnClipboardChangedDelegate OnClipboardChangedListener = null;
        /// <summary>
        /// Set only after all native setup steps succeed, so a failed Initialize can be retried.
        /// </summary>
        private bool isInit = false;

        [DllImport("ClipboardWin", EntryPoint = "Init")]
        private static extern bool Init(IntPtr mainWindowHandler);

        [DllImport("ClipboardWin", EntryPoint = "RegisterClipboardEvent")]
        private static extern void RegisterClipboardEvent(OnClipboardChangedDelegate evt);

        [DllImport("ClipboardWin", EntryPoint = "Release")]
        private static extern void Release();

        [DllImport("ClipboardWin", EntryPoint = "GetSysClipboardData")]
        private static extern void GetSysClipboardData();
        #endregion

        public static WindowsClipboardListener Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new WindowsClipboardListener();
                        }
                    }
                }
                return instance;
            }

        }

        #region 数据
        private IntPtr windowHandler = IntPtr.Zero;
        #endregion


        private WindowsClipboardListener() { }

        public void Initialize(IntPtr mainWindowHandler)
        {
            // Other platforms skip the native calls, so ClipboardManager still works but receives
            // no system clipboard data.
            if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.WindowsPlayer)
            {
                try
                {
                    if (!isInit)
                    {
                        windowHandler = mainWindowHandler;
                        Init(windowHandler);
                        // Keeping the delegate in a field keeps it reachable while native code
                        // holds its function pointer; a delegate referenced only by the call could
                        // be garbage-collected.
                        OnClipboardChangedListener = new OnClipboardChangedDelegate(OnClipboardChanged);
                        RegisterClipboardEvent(OnClipboardChangedListener);
                        // Called after the callback is registered, so any data reported at this
                        // point can reach OnClipboardChanged.
                        GetSysClipboardData();
                        isInit = true;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged rather than rethrown, so ClipboardManager.Initialize
                    // still marks itself initialized after a native failure.
                    Debug.LogError(string.Format("{0}:{1}\r\n{2}", ex.Source, ex.Message, ex.StackTrace));
                }
            }
        }

        public void Destory()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.WindowsPlayer)
            {
                try
                {
                    // The native side is released before the delegate reference is dropped, so the
                    // callback stays reachable while native code may still call it.
                    Release();
                    windowHandler = IntPtr.Zero;
                    OnClipboardChangedListener = null;
                    isInit = false;
                }
                catch (Exception ex)
                {
                    Debug.LogError(string.Format("{0}:{1}\r\n{2}", ex.Source, ex.Message, ex.StackTrace));
                }
            }
        }

        /// <summary>
        /// Copies the native buffer into a managed array before use, because the pointer is owned
        /// by native code. Exceptions are caught here so that none propagates back through the
        /// native call.
        /// </summary>
        private void OnClipboardChanged(IntPtr content, int type, int length)
        {
            try
            {
                // Buffers of type 1 are decoded as text, and an empty result adds nothing.
                if (type == 1)
                {
                    byte[] data = new byte[length];
                    Marshal.Copy(content, data, 0, length);
                    if (data != null)
                    {
                        // Decoded with Encoding.Default, so the bytes are read in the runtime's
                        // default encoding.
                        string text = Encoding.Default.GetString(data);
                        if (!string.IsNullOrEmpty(text))
                        {
                            ClipboardTextData textdata = new ClipboardTextData();
                            textdata.Content = text;
                            ClipboardManager.Instance.Add(textdata);
                        }
                    }
                }
                else if (type == 8)
                {
                    byte[] data = new byte[length];
                    Marshal.Copy(content, data, 0, length);
                    if (data != null)
                    {
                        // Buffers of type 8 are stored as raw bytes without decoding.
                        ClipboardImageData imgData = new ClipboardImageData();
                        imgData.Content = data;
                        ClipboardManager.Instance.Add(imgData);
                    }
                }
                else if (type == 15)
                {
                    byte[] data = new byte[length];
                    Marshal.Copy(content, data, 0, length);
                    if (data != null && data.Length > 0)
                    {
                        string text = Encoding.Default.GetString(data);
                        if (!string.IsNullOrEmpty(text))
                        {
                            string[] files = null;
                            // Paths are separated by "|": "a.txt|b.txt" gives two entries and
                            // "a.txt" gives one. With StringSplitOptions.None, "a.txt|" keeps an
                            // empty third entry.
                            if (text.Contains("|"))
                            {
                                files = text.Split(new string[] { "|" }, StringSplitOptions.None);
                            }
                            else
                            {
                                files = new string[] { text };
                            }
                            //文件转路径处理
                            if (files != null && files.Length > 0)
                            {
                                ClipboardFileData FileData = new ClipboardFileData();
                                for (int i = 0; i < files.Length; i++)
                                {
                                    FileData.Content.Add(files[i]);
                                }
                                // Goes through the replacing Add, so a copied file list removes
                                // any earlier text or image item.
                                ClipboardManager.Instance.Add(FileData);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures such as a bad pointer or length end here and leave the clipboard
                // unchanged.
                Debug.LogError(string.Format("{0}:{1}\r\n{2}", ex.Source, ex.Message, ex.StackTrace));
            }
        }

    }
}
