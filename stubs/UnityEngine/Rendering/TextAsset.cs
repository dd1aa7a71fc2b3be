// Stand-in for Unity's engine (UnityEngine.dll): a text asset; the parts only hold it.
namespace UnityEngine
{
    public partial class TextAsset : Object
    {
    }
}
