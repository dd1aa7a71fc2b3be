// Stand-in for Unity's engine (UnityEngine.dll): space above a field in the inspector.
namespace UnityEngine
{
    public partial class SpaceAttribute : System.Attribute
    {
    }
}
