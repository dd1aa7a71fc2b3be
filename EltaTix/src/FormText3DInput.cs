using PriviZo.FlyingText3D;

namespace EltaTix
{
    /// <summary>
    /// The input of a table cell's text. Its paragraphs are the cell's own, so Text3DInputUtility
    /// does not write them back for it; it sets the cell's text from them and rebuilds its text object.
    /// </summary>
    public class FormText3DInput : FlyingText3DInput
    {
    }
}
