using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ActionComponent.ActionFlip
{
    /// <summary>
    /// What the flip effect works on: the target, its text and the per-word copy the editor makes.
    /// </summary>
    public class FlipParam
    {
        public Transform Target;
        public object TextInfo;
        public object SplitWordTextInfo;
        public int WordCount;
        public List<List<Transform>> WordTrans;
    }
}
