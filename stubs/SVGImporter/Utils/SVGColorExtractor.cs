// Stand-in for the SVG Importer asset (SVGImporter.dll): hex colour texts (#RGB, #RRGGBB, #RRGGBBAA, '#' optional).
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace SVGImporter.Utils
{
    public static class SVGColorExtractor
    {
        static readonly Regex hexColor = new Regex("^#?([0-9a-fA-F]{3}|[0-9a-fA-F]{6}|[0-9a-fA-F]{8})$");

        public static bool IsHexColor(string text)
        {
            return text != null && hexColor.IsMatch(text.Trim());
        }

        internal static Color FromHex(string text)
        {
            if (!IsHexColor(text))
                return Color.black;
            string hex = text.Trim().TrimStart('#');
            if (hex.Length == 3)
                hex = new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
            byte a = hex.Length == 8 ? Convert.ToByte(hex.Substring(6, 2), 16) : (byte)255;
            return new Color32(Convert.ToByte(hex.Substring(0, 2), 16), Convert.ToByte(hex.Substring(2, 2), 16),
                Convert.ToByte(hex.Substring(4, 2), 16), a);
        }
    }
}
