using UnityEngine;

namespace VoiceComponent
{
    /// <summary>
    /// The component singleton, as DynamicSkyComponent defines it: the one in the scene, else one made on a new
    /// GameObject.
    /// </summary>
    public class MonoSingletonBase<T> : DynamicSkyComponent.MonoSingletonBase<T> where T : MonoBehaviour
    {
    }
}
