// Stand-in for Unity's engine (UnityEngine.dll): an animation clip placeholder; its view entry may give its length ("fields": {"length": 2}).
namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        public float length { get; private set; }
    }
}
