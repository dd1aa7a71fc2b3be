using UnityEngine;

namespace DeskToolsComponent
{
    // DynamicSkyComponent's MonoSingletonBase under this namespace's name.
    public class MonoSingletonBase<T> : DynamicSkyComponent.MonoSingletonBase<T> where T : MonoBehaviour
    {
    }
}
