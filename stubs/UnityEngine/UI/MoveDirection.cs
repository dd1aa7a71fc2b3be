// Stand-in for Unity's engine (UnityEngine.dll): MoveDirection
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }
}
