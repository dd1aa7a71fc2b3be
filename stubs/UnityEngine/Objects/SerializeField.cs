// Stand-in for Unity's engine (UnityEngine.dll): marks a private field as serialized.
namespace UnityEngine
{
    public partial class SerializeField : System.Attribute
    {
    }
}
