/*
 * Data for a link that opens a web address: the shown name is the Url itself, and identity is a
 * GUID string made at construction. Equality compares HyperlinkId only, between objects of the
 * same runtime type.
 */
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 打开URL超链接数据
    /// </summary>
    public class HyperlinkOpenURLData : IHyperlinkOpenURLData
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
            // The name always mirrors Url; the setter ignores its value.
            get { return Url; }
            set { return; }
        }

        /// <summary>
        /// 超链接提示文字
        /// </summary>
        public string HyperlinkTipText { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        public string Url
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化超链接数据
        /// </summary>
        public HyperlinkOpenURLData()
        {
            HyperlinkId = System.Guid.NewGuid().ToString();
        }

        public IHyperlinkData Clone()
        {
            // Only Url and HyperlinkTipText really carry over; the HyperlinkName assignment is
            // discarded and a new HyperlinkId is made, so the copy does not Equal its source.
            return new HyperlinkOpenURLData()
            {
                HyperlinkName = this.HyperlinkName,
                HyperlinkTipText = this.HyperlinkTipText,
                Url = this.Url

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

            var tmp = obj as HyperlinkOpenURLData;

            return this.HyperlinkId == tmp.HyperlinkId;

        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
