using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 把富文本标签设到字符上、从字符上读出或清除
    /// </summary>
    public static class SelectionRichEffect
    {
        /// <summary>
        /// 全文第 start 到 end 个字符设为该标签的值
        /// </summary>
        public static void SetSelectionRichEffect(List<Paragraph> paragraphs, RichTextTagType tagType, string tagValue, int start, int end)
        {
            foreach (var charInfo in ParagraphHelper.GetRangeCharInfos(paragraphs, start, end))
            {
                SetRichTag(charInfo, tagType, tagValue);
            }
        }

        //标签回到默认样式的值
        public static void ResetRichTag(List<CharInfo> charInfos, RichTextTagType tagType)
        {
            var defaultInfo = new CharInfo();
            string value = GetRichTag(defaultInfo, tagType);
            foreach (var charInfo in charInfos)
            {
                if (value == null)
                {
                    SetRichTag(charInfo, tagType, bool.FalseString);
                }
                else
                {
                    SetRichTag(charInfo, tagType, value);
                }
            }
        }

        public static void SetRichTag(CharInfo charInfo, RichTextTagType tagType, string tagValue)
        {
            RichInfo rich = charInfo.richInfo;
            float number;
            switch (tagType)
            {
                case RichTextTagType.Bold:
                    rich.isBold = IsTrue(tagValue);
                    break;
                case RichTextTagType.Italic:
                    rich.isItalic = IsTrue(tagValue);
                    break;
                case RichTextTagType.Underline:
                    rich.isUnderline = IsTrue(tagValue);
                    break;
                case RichTextTagType.Strike:
                    rich.isStrike = IsTrue(tagValue);
                    break;
                case RichTextTagType.Shadow:
                    rich.isShadow = IsTrue(tagValue);
                    break;
                case RichTextTagType.Superscript:
                    rich.isSup = IsTrue(tagValue);
                    rich.isSub &= !rich.isSup;
                    break;
                case RichTextTagType.Subscript:
                    rich.isSub = IsTrue(tagValue);
                    rich.isSup &= !rich.isSub;
                    break;
                case RichTextTagType.FontColor:
                    rich.color = HexToColor(tagValue);
                    break;
                case RichTextTagType.FontFamilyName:
                    rich.fontFamilyName = tagValue;
                    break;
                case RichTextTagType.FontSize:
                    if (TryParse(tagValue, out number))
                    {
                        rich.size = number;
                    }
                    break;
                case RichTextTagType.Margin:
                    if (TryParse(tagValue, out number))
                    {
                        rich.characterSpacing = number;
                    }
                    break;
                case RichTextTagType.Depth:
                    if (TryParse(tagValue, out number))
                    {
                        rich.depth = number;
                    }
                    break;
                case RichTextTagType.Wordart:
                    int wordArt;
                    if (int.TryParse(tagValue, out wordArt))
                    {
                        //NoOp 关掉艺术字
                        rich.wordArtType = (WordArtType)wordArt == WordArtType.NoOp ? WordArtType.None : (WordArtType)wordArt;
                    }
                    break;
            }
        }

        /// <summary>
        /// 字符上该标签的值；开关类标签没打开、或标签不在字符上时为 null
        /// </summary>
        public static string GetRichTag(CharInfo charInfo, RichTextTagType tagType)
        {
            RichInfo rich = charInfo.richInfo;
            switch (tagType)
            {
                case RichTextTagType.Bold:
                    return Flag(rich.isBold);
                case RichTextTagType.Italic:
                    return Flag(rich.isItalic);
                case RichTextTagType.Underline:
                    return Flag(rich.isUnderline);
                case RichTextTagType.Strike:
                    return Flag(rich.isStrike);
                case RichTextTagType.Shadow:
                    return Flag(rich.isShadow);
                case RichTextTagType.Superscript:
                    return Flag(rich.isSup);
                case RichTextTagType.Subscript:
                    return Flag(rich.isSub);
                case RichTextTagType.FontColor:
                    Color32 c = rich.color;
                    return string.Format("#{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
                case RichTextTagType.FontFamilyName:
                    return rich.fontFamilyName;
                case RichTextTagType.FontSize:
                    return rich.size.ToString(CultureInfo.InvariantCulture);
                case RichTextTagType.Margin:
                    return rich.characterSpacing.ToString(CultureInfo.InvariantCulture);
                case RichTextTagType.Depth:
                    return rich.depth.ToString(CultureInfo.InvariantCulture);
                case RichTextTagType.Wordart:
                    return ((int)rich.wordArtType).ToString();
            }
            return null;
        }

        private static string Flag(bool on)
        {
            return on ? bool.TrueString : null;
        }

        private static bool IsTrue(string value)
        {
            return string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase) || value == "1";
        }

        private static bool TryParse(string value, out float number)
        {
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        //#RRGGBB 或 #RRGGBBAA
        private static Color32 HexToColor(string hex)
        {
            hex = (hex ?? string.Empty).TrimStart('#');
            uint value;
            if (hex.Length < 6 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
            {
                return Text3DSetting.FontColor;
            }
            if (hex.Length < 8)
            {
                value = (value << 8) | 0xff;
            }
            return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }
    }
}
