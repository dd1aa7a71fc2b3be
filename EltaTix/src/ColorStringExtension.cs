using SylaTec;
using UnityEngine;

namespace EltaTix
{
    public static class ColorStringExtension
    {
        // "#RRGGBB" to an opaque color
        public static Color HexToColor(this string hex)
        {
            return ColorTool.HexToColor(hex);
        }
    }
}
