// Stand-in for Unity's engine (UnityEngine.dll): the coordinate space of a Transform operation.
namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }
}
