// Stand-in for Unity's engine (UnityEngine.dll): AnimationCurve, a list of keyframes
namespace UnityEngine
{
    public partial class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys { get; set; }
    }
}
