using System.Collections.Generic;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;

namespace EltaTix
{
    /// <summary>
    /// Finds the paragraphs the paragraph dialog works on and merges their settings for display.
    /// </summary>
    public static class ParagraphUtility
    {
        /// <summary>
        /// The paragraphs touched by the selection of a text whose input has focus, or all
        /// paragraphs of a text that is not being edited.
        /// </summary>
        public static List<Paragraph> GetSelectParagraph(List<List<ItemText>> itemTexts)
        {
            var result = new List<Paragraph>();
            foreach (var texts in itemTexts)
            {
                foreach (var itemText in texts)
                {
                    if (itemText == null)
                    {
                        continue;
                    }
                    FlyingText3DInput input = itemText.Root == null ? null : itemText.Root.GetComponent<FlyingText3DInput>();
                    if (input == null || !input.IsFocus)
                    {
                        result.AddRange(itemText.ParagraphInfo);
                        continue;
                    }
                    int start = System.Math.Min(input.selectionAnchorPosition, input.selectionFocusPosition);
                    int end = System.Math.Max(input.selectionAnchorPosition, input.selectionFocusPosition);
                    int position = 0;
                    foreach (var paragraph in input.ParagraphInfo)
                    {
                        int paragraphEnd = position + paragraph.charCount;
                        // A caret without a selection picks the paragraph it stands in.
                        if (paragraphEnd >= start && position <= end)
                        {
                            result.Add(paragraph);
                        }
                        position = paragraphEnd;
                    }
                }
            }
            return result;
        }

        public static List<Paragraph> GetSelectParagraphByItem(List<List<ItemText>> itemTexts)
        {
            return GetSelectParagraph(itemTexts);
        }

        /// <summary>
        /// One paragraph holding the settings the paragraphs share; a setting they differ in is
        /// -1. maxFontSize is the largest character size among them.
        /// </summary>
        public static Paragraph CompareParagraphItemListParam(List<Paragraph> paragraphs)
        {
            var result = new Paragraph();
            if (paragraphs.Count == 0)
            {
                return result;
            }
            ParagraphExtend merged = (ParagraphExtend)paragraphs[0].paragraphExtend.Clone();
            float maxFontSize = 0;
            foreach (var paragraph in paragraphs)
            {
                ParagraphExtend extend = paragraph.paragraphExtend;
                if (extend.justify != merged.justify)
                {
                    merged.justify = (Justify)(-1);
                }
                if (extend.paddingLeft != merged.paddingLeft)
                {
                    merged.paddingLeft = -1;
                }
                if (extend.specialFormatType != merged.specialFormatType)
                {
                    merged.specialFormatType = (SpecialFormat)(-1);
                }
                if (extend.measurementsValue != merged.measurementsValue)
                {
                    merged.measurementsValue = -1;
                }
                if (extend.beforeParagraphLineSpacing != merged.beforeParagraphLineSpacing)
                {
                    merged.beforeParagraphLineSpacing = -1;
                }
                if (extend.afterParagraphLineSpacing != merged.afterParagraphLineSpacing)
                {
                    merged.afterParagraphLineSpacing = -1;
                }
                if (extend.lineSpacingFormat != merged.lineSpacingFormat || extend.lineSpacing != merged.lineSpacing)
                {
                    merged.lineSpacingFormat = (LineSpacingFormat)(-1);
                    merged.lineSpacing = -1;
                }
                foreach (var charInfo in paragraph.charInfos)
                {
                    maxFontSize = System.Math.Max(maxFontSize, charInfo.size);
                }
            }
            merged.maxFontSize = maxFontSize > 0 ? maxFontSize : merged.maxFontSize;
            result.paragraphExtend = merged;
            return result;
        }
    }
}
