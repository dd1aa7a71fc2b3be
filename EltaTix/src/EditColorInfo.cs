using SylaTec;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// What the color panel reports: the kind of choice and its color.
    /// </summary>
    public class EditColorInfo
    {
        public CommonColorInfoType infoType;
        public ColorValue infoValue;

        public struct ColorValue
        {
            public Color32 color;

            // #RRGGBB, as the rich-text color tag takes it
            public string EncodeColor()
            {
                return ColorTool.EncodeColor(color);
            }

            public override string ToString()
            {
                return EncodeColor();
            }
        }
    }
}
