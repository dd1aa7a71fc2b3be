/*
 * Shortens a UI Text in place so that its rendered width, measured as the sum of glyph advances
 * for the text's font, size and style, fits a limit with a suffix added. SetTextWithEllipsis
 * measures the whole text, and only if it is too wide does it measure the suffix and cut the text
 * to the remaining width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
   public static  class TextExtension
    {
        /// <summary>
        /// maxWidth uses the same units as glyph advances. Text that already fits is left
        /// unchanged. Example: maxWidth 30, text width 40 and suffix width 9 keep the prefix that
        /// fits in 21, then append the suffix.
        /// </summary>
        public static void SetTextWithEllipsis(this Text text, int maxWidth, string suffix = "...")
        {            
            int currentLeng = GetTextLeng(text);

            if (currentLeng > maxWidth)
            {
                int suffixLeng = GetTextLeng(text, suffix);
                text.text = StripLength(text, maxWidth - suffixLeng) + suffix;
            }
        }

        /// <summary>
        /// Returns the prefix that ends just before the first character whose advance pushes the
        /// running total past width. Both branches break without including that character. Example:
        /// width 20 with advances 8, 8 and 6 gives totals 8 and 16, then 22 is over the limit, so
        /// two characters are kept.
        /// </summary>
        private static string StripLength(Text text, int width)
        {
            int total = 0;
            Font myFont = text.font;
            // Glyphs must be requested for this size and style first, or GetCharacterInfo may find
            // no data for a dynamic font.
            myFont.RequestCharactersInTexture(text.text, text.fontSize, text.fontStyle);
            CharacterInfo characterInfo = new CharacterInfo();

            char[] arr = text.text.ToCharArray();
            int i = 0;
            for (; i < arr.Length; i++)
            {
                myFont.GetCharacterInfo(arr[i], out characterInfo, text.fontSize, text.fontStyle);
                int nextTotal = total + characterInfo.advance;
                if (nextTotal > width)
                {
                    int differenceLeft = Mathf.Abs(nextTotal - width);
                    int differenceRight = Mathf.Abs(width - total);
                    if (differenceLeft > differenceRight)
                    {
                        break;
                    }
                    else
                    {
                        total = nextTotal;
                        break;
                    }
                }
                total += characterInfo.advance;
            }
           
            return text.text.Substring(0, i);
        }

        private static int GetTextLeng(Text text, string str = null)
        {
            Font myFont = text.font;
            // A null or empty str falls back to the Text's own content, so an empty suffix
            // measures as the full text's width.
            string content = string.IsNullOrEmpty(str) ? text.text : str;
            myFont.RequestCharactersInTexture(content, text.fontSize, text.fontStyle);
            CharacterInfo characterInfo = new CharacterInfo();

            char[] arr = content.ToCharArray();

            int total = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                myFont.GetCharacterInfo(arr[i], out characterInfo, text.fontSize, text.fontStyle);
                total += characterInfo.advance;
            }
            return total;
        }
    }
}
