using System;
using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;

namespace EltaTix
{
    /// <summary>
    /// Reads the rich-text state of the texts collected for editing (TextSelection's map of item
    /// to texts). A text whose input has focus counts with its selected characters only.
    /// </summary>
    static class EditItemTextExtension
    {
        private static readonly RichTextTagType[] ShownTags =
        {
            RichTextTagType.FontColor, RichTextTagType.FontSize, RichTextTagType.FontName, RichTextTagType.Bold,
            RichTextTagType.Italic, RichTextTagType.Underline, RichTextTagType.Strike, RichTextTagType.Margin,
            RichTextTagType.Shadow, RichTextTagType.Superscript, RichTextTagType.Subscript, RichTextTagType.Depth,
            RichTextTagType.Wordart
        };

        /// <summary>
        /// The characters each text edits: the selection of a focused input, else all of them.
        /// </summary>
        public static List<List<CharInfo>> CollectEditChars(Dictionary<BaseInstance, List<ItemText>> editItemTexts)
        {
            var result = new List<List<CharInfo>>();
            foreach (var kv in editItemTexts)
            {
                foreach (var itemText in kv.Value)
                {
                    if (itemText == null)
                    {
                        continue;
                    }
                    FlyingText3DInput input = itemText.Root == null ? null : itemText.Root.GetComponent<FlyingText3DInput>();
                    if (input != null && input.IsFocus)
                    {
                        result.Add(input.ParagraphInfo.GetRangeCharInfos(input.selectionAnchorPosition, input.selectionFocusPosition));
                    }
                    else
                    {
                        result.Add(itemText.ParagraphInfo.GetRangeCharInfos(0, int.MaxValue));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The tags every edited character has with one same value.
        /// </summary>
        public static List<RichTagInfo> GetMultiItemTextSameRichTag(this Dictionary<BaseInstance, List<ItemText>> editItemTexts)
        {
            var result = new List<RichTagInfo>();
            var charLists = CollectEditChars(editItemTexts);
            foreach (var tagType in ShownTags)
            {
                string value = null;
                bool same = true;
                bool any = false;
                foreach (var charInfos in charLists)
                {
                    foreach (var charInfo in charInfos)
                    {
                        string charValue = SelectionRichEffect.GetRichTag(charInfo, tagType);
                        if (!any)
                        {
                            value = charValue;
                            any = true;
                        }
                        else if (charValue != value)
                        {
                            same = false;
                            break;
                        }
                    }
                    if (!same)
                    {
                        break;
                    }
                }
                if (any && same && value != null)
                {
                    result.Add(new RichTagInfo(tagType, value));
                }
            }
            return result;
        }

        /// <summary>
        /// Whether the first edited character has the tag with this value (case ignored).
        /// </summary>
        public static bool MultiItemTextFirstCharHasRichValue(this Dictionary<BaseInstance, List<ItemText>> editItemTexts, RichTextTagType tagType, string tagValue)
        {
            foreach (var charInfos in CollectEditChars(editItemTexts))
            {
                if (charInfos.Count > 0)
                {
                    return string.Equals(SelectionRichEffect.GetRichTag(charInfos[0], tagType), tagValue, StringComparison.OrdinalIgnoreCase);
                }
            }
            return false;
        }

        /// <summary>
        /// Every text feature is offered while at least one text is collected.
        /// </summary>
        public static List<TextMenuBarSupport> GetMenuBarSupportFunc(this Dictionary<BaseInstance, List<ItemText>> editItemTexts)
        {
            var result = new List<TextMenuBarSupport>();
            if (editItemTexts.Count > 0)
            {
                foreach (TextMenuBarSupport support in Enum.GetValues(typeof(TextMenuBarSupport)))
                {
                    if (support != TextMenuBarSupport.Unknow)
                    {
                        result.Add(support);
                    }
                }
            }
            return result;
        }
    }
}
