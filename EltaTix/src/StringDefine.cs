/*
 * String constants whose values are icon names under a ColorEditIcon prefix; being const, their
 * values are compiled into each place that uses them.
 */
using UnityEngine;
using SylaTec;

namespace EltaTix
{
    internal class StringDefine
    {
        public const string ColorEditIconArrow = "icon_arrow";
        public const string ColorEditIconArrowDis = "icon_arrow_dis";
        public const string ColorEditIconColor = "icon_color";
        public const string ColorEditIconGradient = "icon_gradient";
        public const string ColorEditIconLineType = "icon_line_type";
        public const string ColorEditIconLineWidth = "icon_line_width";
        public const string ColorEditIconOutline = "icon_outline";
        public const string ColorEditIconTexture = "icon_texture";
        public const string ColorEditIconNoneFill = "icon_none_fill";
    }
}
