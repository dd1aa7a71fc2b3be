using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 打开URL超链接数据接口
    /// </summary>
    public interface IHyperlinkOpenURLData : IHyperlinkData
    {
        /// <summary>
        /// URL
        /// </summary>
        string Url
        {
            get;
            set;
        }
       
    }
}
