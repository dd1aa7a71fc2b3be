using System;
using System.Collections.Generic;
using System.Globalization;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;

namespace EltaTix
{
    /// <summary>
    /// Applies or clears a rich-text tag on the texts being edited: on the selection of the input
    /// that has focus, or on every character of a text that is not being edited. A font size of
    /// "True" or "False" steps each character's size to the next larger or smaller size of the list.
    /// </summary>
    [Autofac.Register(Singleton = true)]
    class RichText
    {
        public void RichEffect(Dictionary<BaseInstance, List<ItemText>> editItemTexts, RichTextTagType tagType, string tagValue)
        {
            foreach (var charInfos in EditItemTextExtension.CollectEditChars(editItemTexts))
            {
                foreach (var charInfo in charInfos)
                {
                    if (tagType == RichTextTagType.FontSize && (tagValue == bool.TrueString || tagValue == bool.FalseString))
                    {
                        SelectionRichEffect.SetRichTag(charInfo, tagType, StepFontSize(charInfo.size, tagValue == bool.TrueString));
                    }
                    else
                    {
                        SelectionRichEffect.SetRichTag(charInfo, tagType, tagValue);
                    }
                }
            }
        }

        // A size past either end of the list stays as it is.
        private static string StepFontSize(float size, bool larger)
        {
            float result = size;
            foreach (FontSizeEnum sizeEnum in Enum.GetValues(typeof(FontSizeEnum)))
            {
                float preset = float.Parse(sizeEnum.GetDescription(), CultureInfo.InvariantCulture);
                if (larger ? preset > size && (result == size || preset < result) : preset < size && (result == size || preset > result))
                {
                    result = preset;
                }
            }
            return result.ToString(CultureInfo.InvariantCulture);
        }

        public void ResetRichEffect(Dictionary<BaseInstance, List<ItemText>> editItemTexts, RichTextTagType tagType)
        {
            foreach (var charInfos in EditItemTextExtension.CollectEditChars(editItemTexts))
            {
                SelectionRichEffect.ResetRichTag(charInfos, tagType);
            }
        }
    }
}
