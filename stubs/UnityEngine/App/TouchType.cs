// Stand-in for Unity's engine (UnityEngine.dll): touch kinds
namespace UnityEngine
{
    public enum TouchType
    {
        Direct = 0,
        Indirect = 1
    }
}
