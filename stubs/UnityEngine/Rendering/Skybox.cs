// Stand-in for Unity's engine (UnityEngine.dll): a camera's skybox material, kept as set.
namespace UnityEngine
{
    public partial class Skybox : Behaviour
    {
        public Material material { get; set; }
    }
}
