// Stand-in for Unity's engine (UnityEngine.dll): LayoutGroup, the padding of a layout of children; the children keep the sizes set on them
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour, ILayoutElement
    {
        private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        // The active children that do not ignore layout, as Unity lays them out.
        protected List<RectTransform> rectChildren
        {
            get
            {
                var children = new List<RectTransform>();
                var rect = (RectTransform)transform;
                for (int i = 0; i < rect.childCount; i++)
                {
                    var child = rect.GetChild(i) as RectTransform;
                    if (child == null || !child.gameObject.activeInHierarchy)
                        continue;
                    var ignorer = child.GetComponent<LayoutElement>();
                    if (ignorer == null || !ignorer.ignoreLayout || !ignorer.enabled)
                        children.Add(child);
                }
                return children;
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return padding.horizontal; } }

        public virtual float preferredWidth { get { return padding.horizontal; } }

        public virtual float flexibleWidth { get { return -1; } }

        public virtual float minHeight { get { return padding.vertical; } }

        public virtual float preferredHeight { get { return padding.vertical; } }

        public virtual float flexibleHeight { get { return -1; } }

        public virtual int layoutPriority { get { return 0; } }
    }
}
