/*
 * Hyperlink data without a target; HyperlinkNoneData returns NoneStr as its name.
 */
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 无超链接数据接口
    /// </summary>
    public interface IHyperlinkNoneData : IHyperlinkData
    {
        /// <summary>
        /// 无链接文字
        /// </summary>
        string NoneStr
        {
            get;
            set;
        }
    }
}
