/*
 * Runs a hyperlink: a lazily created singleton picks a controller for the given data and calls its
 * HyperlinkInvoke. Initialize must be called once before InvokeHyperlink does anything. A
 * subscriber to OnGetHyperlinkControllerEvent replaces the built-in dispatch entirely; without
 * one, the concrete data class decides which of four controllers is built.
 */
using System;
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 超链接模块
    /// </summary>
    public class HyperlinkModule
    {
        private static HyperlinkModule _instance;

        /// <summary>
        /// 模块实例
        /// </summary>
        public static HyperlinkModule Instance
        {
            get
            {
                // Double-checked locking: the unlocked test skips the lock once the instance
                // exists, and the second test inside the lock stops two threads that both saw null
                // from each building one.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new HyperlinkModule();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Set once by Initialize and never cleared; until then InvokeHyperlink ignores every call.
        /// </summary>
        private bool _initDone = false;

        /// <summary>
        /// 超链接模块构造函数
        /// </summary>
        private HyperlinkModule()
        {
        }

        /// <summary>
        /// 获取超链接Controller事件
        /// </summary>
        public event Func<IHyperlinkData, IHyperlinkController> OnGetHyperlinkControllerEvent;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            if (!_initDone)
            {
                _initDone = true;
            }
        }

        /// <summary>
        /// 执行超链接动作
        /// </summary>
        public void InvokeHyperlink(IHyperlinkData hyperlinkData)
        {
            if (_initDone && hyperlinkData != null)
            {
                IHyperlinkController controller = null;

                // With several subscribers, the delegate call returns only the last handler's
                // controller; a null result means nothing is invoked.
                if (OnGetHyperlinkControllerEvent != null)
                {
                    controller = OnGetHyperlinkControllerEvent(hyperlinkData);
                }
                else
                {
                    controller = GetDefaultHyperlinkController(hyperlinkData);
                }

                if (controller != null)
                {
                    controller.HyperlinkInvoke();
                }
            }
        }

        /// <summary>
        /// Matches concrete data classes, not their interfaces, so any other implementation gets
        /// null and nothing runs. Controllers made here have none of their callbacks or delegates
        /// set before HyperlinkInvoke is called.
        /// </summary>
        private IHyperlinkController GetDefaultHyperlinkController(IHyperlinkData hyperlinkData)
        {
            IHyperlinkController controllter = null;

            if (hyperlinkData is HyperlinkOpenFileData)
            {
                controllter = new HyperlinkOpenFileController(hyperlinkData);
            }
            else if (hyperlinkData is HyperlinkOpenURLData)
            {
                controllter = new HyperlinkOpenURLController(hyperlinkData);
            }
            else if (hyperlinkData is HyperlinkSwitchPageData)
            {
                controllter = new HyperlinkSwitchPageController(hyperlinkData);
            }
            else if (hyperlinkData is HyperlinkNoneData)
            {
                controllter = new HyperlinkNoneController(hyperlinkData);
            }

            return controllter;
        }
        private static object _locker = new object();
    }
}
