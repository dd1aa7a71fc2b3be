/*
 * Jumps to another slide through two delegates the caller must assign: GetPageIndexFunc turns the
 * link data into a page index and SwitchPageAction performs the jump. HyperlinkInvoke fires start,
 * then requires the data and both delegates, asks for the index and switches when it is zero or
 * more. A negative index or a missing piece fires fail; otherwise success fires after the switch.
 */
using System;
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 幻灯片跳转超链接控制器
    /// </summary>
    public class HyperlinkSwitchPageController : IHyperlinkController
    {
        public IHyperlinkData HyperlinkData
        {
            get;
            set;
        }

        private IHyperlinkSwitchPageData _hyperlinkSwitchPageData;

        /// <summary>
        /// 跳转幻灯片回调
        /// </summary>
        public Action<int> SwitchPageAction;

        /// <summary>
        /// 获取跳转幻灯片索引回调
        /// </summary>
        public Func<IHyperlinkSwitchPageData, int> GetPageIndexFunc;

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


        public HyperlinkSwitchPageController(IHyperlinkData hyperlinkData)
        {
            this.HyperlinkData = hyperlinkData;
            _hyperlinkSwitchPageData = hyperlinkData as IHyperlinkSwitchPageData;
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
                // -1 is the no-page value; any negative index from GetPageIndexFunc is handled the
                // same way and fires fail.
                var pageIndex = -1;

                if (GetPageIndexFunc != null)
                {
                    pageIndex = GetPageIndexFunc(_hyperlinkSwitchPageData);
                }

                // For index 3 the action receives 3 and success fires after it returns; the null
                // test repeats what IsValidity already ensured.
                if (pageIndex >= 0 && SwitchPageAction != null)
                {
                    SwitchPageAction(pageIndex);
                }

                if (pageIndex < 0)
                {
                    if (OnHyperlinkFail != null)
                    {
                        OnHyperlinkFail();
                    }

                }
                else
                {
                    if (OnHyperlinkSuccess != null)
                    {
                        OnHyperlinkSuccess();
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
            // Both delegates must be assigned beforehand, as nothing in this class sets them; a
            // controller with either missing always takes the fail path.
            return _hyperlinkSwitchPageData != null && SwitchPageAction != null && GetPageIndexFunc != null;
        }
    }
}
