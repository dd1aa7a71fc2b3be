using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 超链接数据接口
    /// </summary>
    public interface IHyperlinkData
    {
        /// <summary>
        /// 超链接ID
        /// </summary>
        string HyperlinkId { get; set; }
        /// <summary>
        /// 超链接名称
        /// </summary>
        string HyperlinkName { get; set; }
        /// <summary>
        /// 超链接提示文字
        /// </summary>
        string HyperlinkTipText { get; set; }
        /// <summary>
        /// copy
        /// </summary>
        /// <returns></returns>
        IHyperlinkData Clone();
    }
}
