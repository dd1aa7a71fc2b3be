namespace PriviZo.PPTParse
{
    /// <summary>
    /// A parsed color: #RRGGBB text and its transparency (0 opaque to 1 clear).
    /// </summary>
    public class ColorInfo
    {
        public string color;
        public float Transparency;

        public System.Drawing.Color RealColor
        {
            get
            {
                if (string.IsNullOrEmpty(color))
                {
                    return System.Drawing.Color.Black;
                }
                System.Drawing.Color rgb = System.Drawing.ColorTranslator.FromHtml(color.StartsWith("#") ? color : "#" + color);
                return System.Drawing.Color.FromArgb((int)System.Math.Round((1 - Transparency) * 255), rgb);
            }
        }
    }
}
