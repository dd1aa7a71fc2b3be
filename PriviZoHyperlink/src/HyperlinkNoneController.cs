/*
 * Controller for a link that goes nowhere: it only runs the callbacks the caller assigned, start
 * first and then success or fail. Because IsValidity always returns true, every HyperlinkInvoke
 * fires start and then success, each skipped when unset.
 */
using System;
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 无跳转超链接控制器
    /// </summary>
    public class HyperlinkNoneController : IHyperlinkController
    {

        public IHyperlinkData HyperlinkData
        {
            get;
            set;
        }

        private IHyperlinkNoneData _hyperlinkNoneData;

        /// <summary>
        /// 无链接前回调，由VM层设置
        /// </summary>
        public Action OnHyperlinkStart
        {
            get;
            set;
        }

        /// <summary>
        /// 无链接失败回调，由VM层设置
        /// </summary>
        public Action OnHyperlinkFail
        {
            get;
            set;
        }

        /// <summary>
        /// 无链接成功回调，由VM层设置
        /// </summary>
        public Action OnHyperlinkSuccess
        {
            get;
            set;
        }

        public HyperlinkNoneController(IHyperlinkData hyperlinkData)
        {
            this.HyperlinkData = hyperlinkData;
            // The as cast gives null rather than throwing when the data is some other type.
            _hyperlinkNoneData = hyperlinkData as IHyperlinkNoneData;
        }

        /// <summary>
        /// 执行超链接跳转动作
        /// </summary>
        public void HyperlinkInvoke()
        {
            if (OnHyperlinkStart != null)
            {
                OnHyperlinkStart();
            }

            // Always true here, so the fail callback is never reached from this method.
            if (IsValidity())
            {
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

        /// <summary>
        /// 验证数据有效性
        /// </summary>
        public bool IsValidity()
        {
            return true;
        }
    }
}
