using PriviZo.FlyingText3D;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// The rich-text settings the text toolbar shows for the current selection. They start at the
    /// text defaults and are set from the tags the selected characters share.
    /// </summary>
    public static class CurrentTextSetting
    {
        public static bool Bold = false;
        public static bool Italic = false;
        public static bool Underline = false;
        public static bool Strike = false;
        public static bool Shadow = false;
        public static bool Sup = false;
        public static bool Sub = false;
        public static string FontFamilyName = Text3DSetting.FontName;
        public static float Size = Text3DSetting.FontSize;
        public static Color32 Color = Text3DSetting.FontColor;
        public static float CharacterSpacing = 0;
        public static float FontDepth = Text3DSetting.Depth;
        public static float LineSpacing = Text3DSetting.LineSpacing;
        public static WordArtType WordArtType = WordArtType.None;
    }
}
