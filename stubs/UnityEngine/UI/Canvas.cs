// Stand-in for Unity's engine (UnityEngine.dll): Canvas, the root of a UI hierarchy (nothing is drawn)
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;

        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }

        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

        // Unity drives a root overlay canvas's rect to cover the screen, so its world space is screen pixels. A canvas
        // whose object hangs under another (an item's own canvas: a table's) stays in its parent's space.
        internal void PlaceOverlayRect()
        {
            var rect = transform as RectTransform;
            if (rect == null || renderMode != RenderMode.ScreenSpaceOverlay || rootCanvas != this || transform.parent != null)
                return;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.zero;
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            rect.position = new Vector3(Screen.width * rect.pivot.x, Screen.height * rect.pivot.y, 0f);
        }

        public Canvas rootCanvas
        {
            get
            {
                var canvases = GetComponentsInParent<Canvas>();
                return canvases.Length > 0 ? canvases[canvases.Length - 1] : this;
            }
        }
    }
}
