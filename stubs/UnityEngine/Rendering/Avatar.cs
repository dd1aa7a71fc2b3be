// Stand-in for Unity's engine (UnityEngine.dll): an avatar asset (a blank placeholder).
namespace UnityEngine
{
    public partial class Avatar : Object
    {
    }
}
