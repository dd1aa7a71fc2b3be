using UnityEngine;

namespace PriviZo.ActionComponent.ActionOpenText
{
    /// <summary>
    /// The state of one open-text effect: the text object it plays on, the arc angle of the
    /// current step and the anchor of the bend. TextInfo and TextBlendWhole are kept for the
    /// editor, which fills them in at the start.
    /// </summary>
    public class OpenTextParam
    {
        public GameObject Target;
        public float CurrentAngle;
        public BlendAnchor BlendAnchor;
        public object TextInfo;
        public object TextBlendWhole;
    }
}
