// Stand-in for Unity's engine (UnityEngine.dll): RectOffset, the padding of a layout group
namespace UnityEngine
{
    public partial class RectOffset
    {
        public int left { get; set; }

        public int right { get; set; }

        public int top { get; set; }

        public int bottom { get; set; }

        public int horizontal { get { return left + right; } }

        public int vertical { get { return top + bottom; } }
    }
}
