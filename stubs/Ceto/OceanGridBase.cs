using UnityEngine;
using UnityEngine.Rendering;

namespace Ceto
{
    /// <summary>
    /// Only one grid component may sit on a GameObject.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class OceanGridBase : OceanComponent
    {
        public bool ForceRecreate { get; set; }
    }

}
