// Stand-in for Unity's engine (UnityEngine.dll): Canvas, the root of a UI hierarchy (nothing is drawn)
namespace UnityEngine
{
    public sealed partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public bool overrideSorting { get; set; }

        public int sortingOrder { get; set; }

        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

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
