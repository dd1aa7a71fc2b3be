/*
 * Hyperlink data naming a path; its controller needs FilePath non-empty and present on disk as a
 * file or folder.
 */
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 打开文件超链接数据接口
    /// </summary>
    public interface IHyperlinkOpenFileData : IHyperlinkData
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        string FilePath
        {
            get;
            set;
        }
       
    }
}
