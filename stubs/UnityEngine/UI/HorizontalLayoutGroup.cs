// Stand-in for Unity's engine (UnityEngine.dll): HorizontalLayoutGroup
namespace UnityEngine.UI
{
    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
