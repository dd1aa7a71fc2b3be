// Stand-in for Unity's engine (UnityEngine.dll): skeleton, members to come
namespace UnityEngine.Serialization
{
    public partial class FormerlySerializedAsAttribute : System.Attribute
    {
    }
}
