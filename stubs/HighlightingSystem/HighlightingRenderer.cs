// Stand-in for the Highlighting System (HighlightingSystem): the camera component that would draw the highlighted
// objects' outlines. It keeps its blur settings; nothing is drawn.
using UnityEngine;

namespace HighlightingSystem
{
    public class HighlightingRenderer : MonoBehaviour
    {
        public float blurIntensity;
        public float blurMinSpread;
        public float blurSpread;
    }
}
