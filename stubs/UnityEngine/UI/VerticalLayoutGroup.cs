// Stand-in for Unity's engine (UnityEngine.dll): VerticalLayoutGroup, the children in a column from the top
namespace UnityEngine.UI
{
    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { CalcAlongAxis(0, true); }

        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }

        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }

        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }
}
