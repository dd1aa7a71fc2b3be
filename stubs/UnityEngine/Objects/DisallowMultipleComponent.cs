// Stand-in for Unity's engine (UnityEngine.dll): AddComponent adds at most one of the marked component.
namespace UnityEngine
{
    public partial class DisallowMultipleComponent : System.Attribute
    {
    }
}
