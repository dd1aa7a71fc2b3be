// Stand-in for Unity's engine (UnityEngine.dll): LayoutElement, the sizes an element asks of its layout (-1: not set)
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class LayoutElement : UIBehaviour, ILayoutElement
    {
        public virtual bool ignoreLayout { get; set; }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get; set; } = -1;

        public virtual float minHeight { get; set; } = -1;

        public virtual float preferredWidth { get; set; } = -1;

        public virtual float preferredHeight { get; set; } = -1;

        public virtual float flexibleWidth { get; set; } = -1;

        public virtual float flexibleHeight { get; set; } = -1;

        public virtual int layoutPriority { get; set; } = 1;
    }
}
