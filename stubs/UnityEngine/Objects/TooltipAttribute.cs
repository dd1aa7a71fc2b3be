// Stand-in for Unity's engine (UnityEngine.dll): the inspector's tooltip for a field.
namespace UnityEngine
{
    public partial class TooltipAttribute : System.Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
}
