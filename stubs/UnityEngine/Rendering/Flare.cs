// Stand-in for Unity's engine (UnityEngine.dll): a lens flare asset (a blank placeholder).
namespace UnityEngine
{
    public partial class Flare : Object
    {
    }
}
