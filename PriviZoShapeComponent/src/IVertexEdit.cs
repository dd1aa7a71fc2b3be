namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// A shape item whose vertices can be edited.
    /// </summary>
    public interface IVertexEdit
    {
    }
}
