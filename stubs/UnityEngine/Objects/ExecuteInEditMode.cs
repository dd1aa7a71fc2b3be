// Stand-in for Unity's engine (UnityEngine.dll): lets a script run in the editor.
namespace UnityEngine
{
    public partial class ExecuteInEditMode : System.Attribute
    {
    }
}
