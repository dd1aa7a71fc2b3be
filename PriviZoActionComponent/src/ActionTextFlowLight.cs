using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The flow-light effect on text.
    /// </summary>
    public class ActionTextFlowLight
    {
        public class Param
        {
            public Color flash = Color.white;
            public float loopTime;
            public float intervalTime;
        }

        public class FlowLightParam
        {
            public GameObject Target;
            public Param Param = new Param();
            public float Width;
            public int Direction;
            public float Runtime;
            public List<GameObject> FlowRoots;
            public List<GameObject> TextRoots;
            public List<Material> FlowLightMaterials;
        }
    }
}
