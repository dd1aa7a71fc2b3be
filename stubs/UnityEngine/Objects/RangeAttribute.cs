// Stand-in for Unity's engine (UnityEngine.dll): the inspector's range for a number field.
namespace UnityEngine
{
    public partial class RangeAttribute : System.Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
