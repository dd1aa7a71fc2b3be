/*
 * Serializable settings for one dynamic number: kind, start and end text, scales, duration in
 * seconds, sound, and text style. A new instance defaults to a one-second play from "10" to "1" at
 * scale 1, with word art turned off. Clone copies every field and clones the TextInfo, so editing
 * the copy's style leaves the original unchanged.
 */
using System;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.DynamicNumber {
    [Serializable]
    public class DynamicNumberData:ICloneable {
        public DynamicNumberType type;
        public string startValue;
        public float startScale;
        public string endValue;
        public float endScale;
        public bool isSound;
        public string soundPath;
        public float time;

        public TextInfo textInfo;

        public DynamicNumberData() {
            time = 1f;
            startScale = endScale = 1;
            startValue = "10";
            endValue = "1";
            textInfo = TextInfo.DefaultTextInfo();
            textInfo.richInfo.wordArtType = WordArtType.None;
            textInfo.richInfo.wordArtGlyphType = WordArtGlyphType.None;
        }

        public object Clone() {
            DynamicNumberData cloneValue = new DynamicNumberData();
            cloneValue.type = this.type;
            cloneValue.startValue = this.startValue;
            cloneValue.startScale = this.startScale;
            cloneValue.endValue = this.endValue;
            cloneValue.endScale = this.endScale;
            cloneValue.time = this.time;
            cloneValue.isSound = this.isSound;
            cloneValue.soundPath = this.soundPath;
            cloneValue.textInfo = (TextInfo)this.textInfo.Clone();
            return cloneValue;
        }
    }
}
