// Stand-in for Unity's engine (UnityEngine.dll): CanvasScaler, the reference resolution of a canvas
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }
}
