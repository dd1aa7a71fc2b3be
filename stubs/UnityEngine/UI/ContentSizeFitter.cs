// Stand-in for Unity's engine (UnityEngine.dll): ContentSizeFitter, which sizes of its own rect a layout would fit
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        public FitMode horizontalFit { get; set; } = FitMode.Unconstrained;

        public FitMode verticalFit { get; set; } = FitMode.Unconstrained;
    }
}
