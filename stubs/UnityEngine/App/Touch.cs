// Stand-in for Unity's engine (UnityEngine.dll): one touch, as Input reports it
namespace UnityEngine
{
    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
    }
}
