/*
 * Data for a link with no target: the shown name is whatever NoneStr holds, and identity is a GUID
 * string made at construction. Equality compares only HyperlinkId, between objects of exactly the
 * same runtime type.
 */
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 无超链接数据
    /// </summary>
    public class HyperlinkNoneData : IHyperlinkNoneData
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
            // The name reads through to NoneStr and the setter discards its value, so set NoneStr
            // to change the shown name.
            get { return NoneStr; }
            set { return; }
        }

        /// <summary>
        /// 超链接提示文字
        /// </summary>
        public string HyperlinkTipText { get; set; }

        /// <summary>
        /// 无链接文字
        /// </summary>
        public string NoneStr
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化超链接数据
        /// </summary>
        public HyperlinkNoneData()
        {
            // Every new instance, clones included, gets its own GUID unless HyperlinkId is
            // assigned afterwards.
            HyperlinkId = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// copy
        /// </summary>
        /// <returns>The clone.</returns>
        public IHyperlinkData Clone()
        {
            // The HyperlinkName assignment is dropped by its setter; NoneStr carries the name
            // over, and HyperlinkId is not copied, so the clone does not Equal its source.
            return new HyperlinkNoneData()
            {
                HyperlinkName = this.HyperlinkName,
                HyperlinkTipText = this.HyperlinkTipText,
                NoneStr = this.NoneStr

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

            var tmp = obj as HyperlinkNoneData;

            return this.HyperlinkId == tmp.HyperlinkId;

        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
