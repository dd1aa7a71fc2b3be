/*
 * Data for a jump between slides: SwitchPageType says which slide relative to the show, PageId and
 * PageIndex name a target slide, and identity is a GUID string made at construction. The display
 * name is built on first read from the type and cached in a field. Equality compares HyperlinkId
 * only, between objects of the same runtime type.
 */
using UnityEngine;

namespace PriviZo.Hyperlink
{
    /// <summary>
    /// Only six distinct values exist, None = 0 through SwitchTitlePage = 5; every later name is an
    /// alias sharing one of them, so no switch or comparison can tell an alias from the value it
    /// names.
    /// </summary>
    public enum HyperlinkSwitchPageType
    {

        None,
        SwitchFirstPage,
        SwitchLastPage,
        SwitchNextPage,
        SwitchPreviousPage,
        SwitchTitlePage,

        // The names the editor and the PPTX import use: first, last, next and previous page,
        // and a page picked by its index.
        FirstPage = SwitchFirstPage,
        LastPage = SwitchLastPage,
        NextPage = SwitchNextPage,
        PrevPage = SwitchPreviousPage,
        SwitchToSpecPage = SwitchTitlePage,
        TargetPage = SwitchTitlePage,
        CustomPage = SwitchTitlePage,
        FirstFile = SwitchTitlePage,
    }

    /// <summary>
    /// 幻灯片跳转超链接数据
    /// </summary>
    public class HyperlinkSwitchPageData : IHyperlinkSwitchPageData
    {
        /// <summary>
        /// Cache for HyperlinkName; empty or null makes the next read rebuild it.
        /// </summary>
        private string name = string.Empty;

        /// <summary>
        /// 超链接ID
        /// </summary>
        public string HyperlinkId { get; set; }

        /// <summary>
        /// 超链接名称
        /// </summary>
        public string HyperlinkName
        {
            get
            {
                // Once filled, the cached name stays even if SwitchPageType or PageIndex change
                // later; assigning null or empty to HyperlinkName forces a rebuild.
                if (string.IsNullOrEmpty(name))
                {

                    switch (SwitchPageType)
                    {
                        case HyperlinkSwitchPageType.SwitchFirstPage:
                            name = "第一张幻灯片";
                            break;
                        case HyperlinkSwitchPageType.SwitchLastPage:
                            name = "最后一张幻灯片";
                            break;
                        case HyperlinkSwitchPageType.SwitchNextPage:
                            name = "下一张幻灯片";
                            break;
                        case HyperlinkSwitchPageType.SwitchPreviousPage:
                            name = "上一张幻灯片";
                            break;
                        case HyperlinkSwitchPageType.SwitchTitlePage:
                            // PageIndex counts from zero, so PageIndex 2 is shown as 幻灯片3.
                            name = string.Format("幻灯片{0}", PageIndex + 1);
                            break;
                        // None, or any value outside the enum, leaves the name as it was, so it
                        // reads back empty or null.
                        default:
                            break;
                    }
                }

                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// 超链接提示文字
        /// </summary>
        public string HyperlinkTipText { get; set; }

        /// <summary>
        /// 幻灯片跳转类型
        /// </summary>
        public HyperlinkSwitchPageType SwitchPageType
        {
            get;
            set;
        }

        /// <summary>
        /// 跳转到的幻灯片
        /// </summary>
        public string PageId
        {
            get; 
            set; 
        }

        /// <summary>
        /// 跳转到的幻灯片的索引
        /// </summary>
        public int PageIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化超链接数据
        /// </summary>
        public HyperlinkSwitchPageData()
        {
            HyperlinkId = System.Guid.NewGuid().ToString();
        }

        public IHyperlinkData Clone()
        {
            // Reading HyperlinkName here also fills the source's cache; the copy gets that text as
            // a fixed name plus a new HyperlinkId, so it does not Equal the source.
            return new HyperlinkSwitchPageData()
            {
                HyperlinkName = this.HyperlinkName,
                HyperlinkTipText = this.HyperlinkTipText,
                PageId = this.PageId,
                PageIndex = this.PageIndex,
                SwitchPageType = this.SwitchPageType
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

            var tmp = obj as HyperlinkSwitchPageData;

            return this.HyperlinkId == tmp.HyperlinkId;

        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
