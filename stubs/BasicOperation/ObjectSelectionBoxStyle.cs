// Stand-in for BasicOperation (the editor's operation library): how a selected object's box is drawn.
namespace BasicOperation
{
    public enum ObjectSelectionBoxStyle
    {
        ROUNDED_WIRE_FRAME,
        Link
    }
}
