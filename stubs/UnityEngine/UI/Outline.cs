// Stand-in for Unity's engine (UnityEngine.dll): Outline, a Shadow on four sides
namespace UnityEngine.UI
{
    public partial class Outline : Shadow
    {
    }
}
