// Stand-in for Unity's engine (UnityEngine.dll): puts a method in the inspector's context menu.
namespace UnityEngine
{
    public partial class ContextMenu : System.Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName) { menuItem = itemName; }
    }
}
