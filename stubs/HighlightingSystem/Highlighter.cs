// Stand-in for the Highlighting System (HighlightingSystem): the component that marks its object as highlighted.
// It keeps the highlighting state and colours; nothing is drawn.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        private bool seeThrough;
        private bool flashing;
        private Color flashingColorMin;
        private Color flashingColorMax;
        private float flashingFreq;

        // True while a highlighting mode is on.
        public bool highlighted
        {
            get { return flashing; }
        }

        public void SeeThroughOn()
        {
            seeThrough = true;
        }

        public void FlashingOn(Color color1, Color color2, float freq)
        {
            flashingColorMin = color1;
            flashingColorMax = color2;
            flashingFreq = freq;
            flashing = true;
        }
    }
}
