// Stand-in for Unity's engine (UnityEngine.dll): hides a field from the inspector.
namespace UnityEngine
{
    public partial class HideInInspector : System.Attribute
    {
    }
}
