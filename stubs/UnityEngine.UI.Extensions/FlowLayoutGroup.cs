// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): FlowLayoutGroup, a layout that flows its children
// into rows. It keeps its spacing and padding (LayoutGroup's); like the engine stand-in's layout groups it does not
// move the children, which keep the positions and sizes set on them.
namespace UnityEngine.UI.Extensions
{
    public class FlowLayoutGroup : LayoutGroup
    {
        public float SpacingX;
    }
}
