using PriviZo.FlyingText3D;

namespace EltaTix
{
    /// <summary>
    /// The input of a table cell's text. The table rebuilds the cell from its own value-change
    /// listener, so Text3DInputUtility does not write the text back for it.
    /// </summary>
    public class FormText3DInput : FlyingText3DInput
    {
    }
}
