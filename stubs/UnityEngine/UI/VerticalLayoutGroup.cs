// Stand-in for Unity's engine (UnityEngine.dll): VerticalLayoutGroup
namespace UnityEngine.UI
{
    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
