// Stand-in for Unity's engine (UnityEngine.dll): the kinds of GameObject.CreatePrimitive.
namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere
    }
}
