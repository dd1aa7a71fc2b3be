using UnityEngine;

namespace PriviZo.TransitionEffect
{
    /// <summary>
    /// DynamicSkyComponent's MonoSingletonBase under this namespace's name.
    /// </summary>
    public class MonoSingletonBase<T> : DynamicSkyComponent.MonoSingletonBase<T> where T : MonoBehaviour
    {
    }
}
