using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ActionComponent
{
    /// <summary>
    /// An action made of several actions, each on its own target.
    /// </summary>
    public class ActionAssemble
    {
        public class Part
        {
            public GameObject Target;
        }

        public class Param
        {
            public List<Part> actions = new List<Part>();
        }
    }
}
