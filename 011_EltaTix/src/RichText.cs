using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;

namespace EltaTix
{
    /// <summary>
    /// Applies or clears a rich-text tag on the texts being edited: on the selection of the input
    /// that has focus, or on every character of a text that is not being edited.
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
                    SelectionRichEffect.SetRichTag(charInfo, tagType, tagValue);
                }
            }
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
