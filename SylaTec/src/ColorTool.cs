/*
 * Converts Unity colours to and from hex strings. ColorToInt packs the rounded 0–255 channels into
 * one int as RGBA, the encoders format that int, and the parsers read two hex digits per channel
 * into a Color32.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace SylaTec
{
    public class ColorTool
    {
        // 编码颜色 Color 到6位 #RRGGBB
        public static string EncodeColor(Color c)
        {
            // The arithmetic shift drops alpha but fills the top byte with ones when red is 128 or
            // more, and the mask clears them. For example, (1, 0.5, 0, 1) packs to 0xFF8000FF and
            // encodes as #FF8000.
            int i = 0xffffff & (ColorToInt(c) >> 8); // mask off high bits
            return string.Format("#{0}", DecimalToHex6(i));
        }

        // 编码颜色 Color 到8位 #RRGGBBAA
        public static string EncodeColor8(Color c)
        {
            int i = ColorToInt(c);
            // A negative int still prints as eight two's-complement digits, e.g. #FF8000FF.
            return string.Format("#{0}", DecimalToHex8(i));
        }
        
        // Color32 转 Int  R,G,B,A 4个字节
        public static int ColorToInt(Color c)  
        {  
             return 0
                 | Mathf.RoundToInt(c.r * 255) << 24
                 | Mathf.RoundToInt(c.g * 255) << 16
                 | Mathf.RoundToInt(c.b * 255) << 8
                 | Mathf.RoundToInt(c.a * 255);
        }

        //DeviceToHex 3个字节
        static string DecimalToHex6(int num)
        {
            num &= 0xffffff;
            return num.ToString("X6");
        }

        // //DeviceToHex 4个字节
        static string DecimalToHex8(int num)
        {
            return num.ToString("X8");
        }

        /// <summary>
        /// Needs at least six hex digits after any leading # signs. Fewer throw from Substring, and
        /// non-hex characters throw FormatException; characters past the sixth are ignored.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            // 去除前缀
            hex = hex.TrimStart('#');

            // 解析R, G, B 分量
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

            // 目前Alpha设置为255  (不透明）
            return new Color32(r, g, b, 255);
        }

        // 转换8位HEX颜色编码
        public static Color HexToColor8(string hex)
        {
            // 去除前缀
            hex = hex.TrimStart('#');

            // 解析R, G, B 分量
            byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

            byte alpha = 255;
            // Alpha is read only when there are exactly eight digits; any other length stays
            // opaque.
            if (hex.Length == 8)
            {
                alpha = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            }
            return new Color32(r, g, b, alpha);
        }
    }
}
