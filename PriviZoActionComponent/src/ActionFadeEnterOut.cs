using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The fade enter/out effect.
    /// </summary>
    public class ActionFadeEnterOut
    {
        public class FadeParam
        {
            public Transform Target;
            public object TextInfo;
            public object SplitWordTextInfo;
            public int WordCount;
            public List<List<Transform>> WordTrans;
            public Vector3 MoveDirection;
        }
    }
}
