/*
 * Opens a local file or folder with the operating system's default handler. HyperlinkInvoke fires
 * the start callback, checks that the data is an IHyperlinkOpenFileData whose non-empty path
 * exists on disk, then starts it with Process.Start, tries to focus the new process's main window
 * and fires success. Any failed check fires fail instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using ND3DPPTCommon;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 打开文件超链接控制器
    /// </summary>
    public class HyperlinkOpenFileController : IHyperlinkController
    {
        public IHyperlinkData HyperlinkData
        {
            get;
            set;
        } 

        /// <summary>
        /// Binding to the Win32 SetFocus call in user32.dll; it is only reached when Process.Start
        /// returns a process.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SetFocus(IntPtr hWnd);
      
        private IHyperlinkOpenFileData _hyperlinkOpenFileData;



        /// <summary>
        /// 超链接前回调，由VM层设置
        /// </summary>
        public Action OnHyperlinkStart
        {
            get;
            set;
        }

        /// <summary>
        /// 超链接失败回调，由VM层设置
        /// </summary>
        public Action OnHyperlinkFail
        {
            get;
            set;
        }

        /// <summary>
        /// 超链接成功回调，由VM层设置
        /// </summary>
        public Action OnHyperlinkSuccess
        {
            get;
            set;
        }

        public HyperlinkOpenFileController(IHyperlinkData hyperlinkData)
        {
            this.HyperlinkData = hyperlinkData;
            _hyperlinkOpenFileData = hyperlinkData as IHyperlinkOpenFileData;
        }

        /// <summary>
        /// 执行超链接动作
        /// </summary>
        public void HyperlinkInvoke()
        {
            if (OnHyperlinkStart != null)
            {
                OnHyperlinkStart();
            }

            if (IsValidity())
            {
                
                if (CheckFilePath(_hyperlinkOpenFileData.FilePath))
                {
                    var p = Process.Start(_hyperlinkOpenFileData.FilePath);
                    // Process.Start returns null when no new process is started for the file, so
                    // focusing is skipped then, but success still fires.
                    if (p != null)
                        SetFocus(p.MainWindowHandle);
                    if (OnHyperlinkSuccess != null)
                    {
                        OnHyperlinkSuccess();
                    }
                }
                else
                {
                    if (OnHyperlinkFail != null)
                    {
                        OnHyperlinkFail();
                    }
                }
            }
            else
            {
                if (OnHyperlinkFail != null)
                {
                    OnHyperlinkFail();
                }
            }
        }

        /// <summary>
        /// 验证数据有效性
        /// </summary>
        public bool IsValidity()
        {
            // Checks only that a path is present; whether it exists is left to CheckFilePath,
            // which HyperlinkInvoke runs after this passes.
            return _hyperlinkOpenFileData != null && string.IsNullOrEmpty(_hyperlinkOpenFileData.FilePath) == false;
        }

        /// <summary>
        /// 验证文件或文件夹是否存在
        /// </summary>
        private bool CheckFilePath(string filepath)
        {
            // A directory counts too, so a folder path is accepted and passed to Process.Start
            // just like a file.
            if (File.Exists(filepath) || Directory.Exists(filepath))
            {
                return true;
            }

            return false;
        }
    }
}
