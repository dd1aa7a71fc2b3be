/*
 * Data for a link that opens a file: the shown name is the file path itself, and identity is a
 * GUID string made at construction. Equality compares HyperlinkId only, between objects of the
 * same runtime type.
 */
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 打开文件超链接数据
    /// </summary>
    public class HyperlinkOpenFileData : IHyperlinkOpenFileData
    {
        /// <summary>
        /// 超链接ID
        /// </summary>
        public string HyperlinkId { get; set; }

        /// <summary>
        /// 超链接名称
        /// </summary>
        public string HyperlinkName
        {
            // The name always mirrors FilePath; the setter ignores its value.
            get { return FilePath; }
            set { return; }
        }

        /// <summary>
        /// 超链接提示文字
        /// </summary>
        public string HyperlinkTipText { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化超链接数据
        /// </summary>
        public HyperlinkOpenFileData()
        {
            HyperlinkId = System.Guid.NewGuid().ToString();
        }

        public IHyperlinkData Clone()
        {
            // Only FilePath and HyperlinkTipText really carry over; the HyperlinkName assignment
            // is discarded and the constructor gives a new HyperlinkId, so the copy does not Equal
            // its source.
            return new HyperlinkOpenFileData()
            {
                FilePath = this.FilePath,
                HyperlinkName = this.HyperlinkName,
                HyperlinkTipText = this.HyperlinkTipText
            };
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (this.GetType() != obj.GetType())
            {
                return false;
            }

            var tmp = obj as HyperlinkOpenFileData;

            return this.HyperlinkId == tmp.HyperlinkId;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
