using PriviZo.FlyingText3D;

namespace EltaTix
{
    /// <summary>
    /// The input of a table cell's text. Its paragraphs are the cell's own, so Text3DInputUtility
    /// does not write the text back for it; it only rebuilds the cell's text object.
    /// </summary>
    public class FormText3DInput : FlyingText3DInput
    {
    }
}
