namespace PriviZo.PPTParse
{
    /// <summary>
    /// A colour of the slide and its transparency (0 to 1).
    /// </summary>
    public class ColorInfo
    {
        public System.Drawing.Color RealColor;
        public float Transparency;
    }
}
