using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Marks the tip view of the dynamic number entry.
    /// </summary>
    public class DynamicNumberEntryContent : MonoBehaviour
    {
    }
}
