// Stand-in for Unity's engine (UnityEngine.dll): ILayoutController, ILayoutGroup and ILayoutSelfController, what a layout
// rebuild calls to set rects: first the width, then the height
namespace UnityEngine.UI
{
    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    // Sets its children's rects.
    public interface ILayoutGroup : ILayoutController
    {
    }

    // Sets its own rect.
    public interface ILayoutSelfController : ILayoutController
    {
    }
}
