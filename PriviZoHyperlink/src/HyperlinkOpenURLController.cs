/*
 * Opens a web address after checking that it answers. HyperlinkInvoke fires start and, when the
 * data holds a non-empty Url, puts a scheme in front if needed and passes a Unity WWW request
 * coroutine to Task.CreateTask. Success or fail for a valid Url is decided only in that
 * coroutine's callback, once the request is finished, and only success opens the address with
 * Process.Start. Data of the wrong type or with an empty Url fails at once.
 */
using System;
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using System.Runtime.InteropServices;
using ND3DPPTCommon;
using Debug = UnityEngine.Debug;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 打开URL超链接控制器
    /// </summary>
    public class HyperlinkOpenURLController : IHyperlinkController
    {
        public IHyperlinkData HyperlinkData
        {
            get;
            set;
        } 

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SetFocus(IntPtr hWnd);
        
        private IHyperlinkOpenURLData _hyperlinkOpenURLData;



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

        public HyperlinkOpenURLController(IHyperlinkData hyperlinkData)
        {
            this.HyperlinkData = hyperlinkData;
            _hyperlinkOpenURLData = hyperlinkData as IHyperlinkOpenURLData;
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
                // The URL is completed here and again inside the callback; CompleteURL depends
                // only on its input, so both calls give the same string.
                Task.CreateTask(CheckURL(CompleteURL(_hyperlinkOpenURLData.Url), (bool isSuccess) =>
                {
                    if (isSuccess)
                    {
                        // Reached only when the check request finished with a null error.
                        var p = Process.Start(CompleteURL(_hyperlinkOpenURLData.Url));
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
                }), true);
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
        /// 验证URL是否有效
        /// </summary>
        public bool IsValidity()
        {
            return _hyperlinkOpenURLData != null && string.IsNullOrEmpty(_hyperlinkOpenURLData.Url) == false;
        }

        private string CompleteURL(string strURL)
        {
            string strtmp = strURL;

            if (!strtmp.Contains("http://") && !strtmp.Contains("https://"))
            {
                strtmp = "http://" + strtmp;
            }

            return strtmp;
        }

        private IEnumerator CheckURL(string strURL, Action<bool> callback)
        {
            bool isSuccess = false;

            // The check passes only when Unity reports no error for this request.
            WWW www = new WWW(strURL);
            yield return www;

            // If the coroutine resumes with isDone false, the callback is never called, so neither
            // success nor fail fires.
            if (www.isDone)
            {
                if (www.error == null)
                {
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                    Debug.LogError(www.error);
                }

                callback(isSuccess);
            }
        }
    }
}
