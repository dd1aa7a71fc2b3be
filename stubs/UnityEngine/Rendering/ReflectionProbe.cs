// Stand-in for Unity's engine (UnityEngine.dll): a reflection probe (nothing is rendered).
namespace UnityEngine
{
    public partial class ReflectionProbe : Behaviour
    {
    }
}
