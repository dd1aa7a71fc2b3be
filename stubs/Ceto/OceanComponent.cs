// Stand-in for the Ceto ocean: the base of the ocean's components.
using UnityEngine;

namespace Ceto
{
    public abstract class OceanComponent : MonoBehaviour
    {
    }
}
