using UnityEngine;

namespace FrameworkCore
{
    /// <summary>
    /// A component that Launcher.config puts on an object. FrameworkCoreSystem sets its
    /// [VLSerializeField] fields from the file, then calls its OnVLAwake.
    /// </summary>
    public class VLComponent : MonoBehaviour
    {
    }
}
