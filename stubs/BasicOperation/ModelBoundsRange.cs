// Stand-in for BasicOperation (the editor's operation library): the marker a model with its own animated bounds carries.
using UnityEngine;

namespace BasicOperation
{
    public class ModelBoundsRange : MonoBehaviour
    {
    }
}
