// Stand-in for Unity's engine (UnityEngine.dll): HorizontalLayoutGroup, the children in a row from the left
namespace UnityEngine.UI
{
    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { CalcAlongAxis(0, false); }

        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }

        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }

        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }
}
