/*
 * Hyperlink data for a slide jump; HyperlinkSwitchPageController passes it whole to
 * GetPageIndexFunc, so how SwitchPageType, PageId and PageIndex become a target index is left to
 * that delegate.
 */
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 幻灯片跳转超链接数据接口
    /// </summary>
    public interface IHyperlinkSwitchPageData : IHyperlinkData
    {
        /// <summary>
        /// 幻灯片跳转类型
        /// </summary>
        HyperlinkSwitchPageType SwitchPageType
        {
            get;
            set;
        }

        /// <summary>
        /// 跳转到的幻灯片
        /// </summary>
        string PageId
        {
            get;
            set;
        }

        /// <summary>
        /// 跳转到的幻灯片的索引
        /// </summary>
        int PageIndex
        {
            // Counted from zero: HyperlinkSwitchPageData shows it as PageIndex + 1.
            get;
            set;
        }
    }
}
