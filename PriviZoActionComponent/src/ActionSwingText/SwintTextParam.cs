using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ActionComponent.ActionSwingText
{
    /// <summary>
    /// The state of one swing-text effect: the text object, whether the words swing one by one
    /// (each starting TempDelay / word count later) or the text as a whole, the swing's angle
    /// limit, speed, direction and times. The editor keeps its per-word data in BlendDatas.
    /// </summary>
    public class SwintTextParam
    {
        public GameObject Target;
        public bool IsOneByOne;
        public BlendDirection Direction;
        public int DirectionValue;
        public float MaxAngel;
        public float CurrentAngle;
        public float Speed;
        public float TotalTime;
        public float TempDelay;
        public float UpdateTime;
        public object TextInfo;
        public object SplitWordTextInfo;
        public object TextBlendWhole;
        public List<object> BlendDatas = new List<object>();
    }
}
