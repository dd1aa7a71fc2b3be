using System;
using System.Collections.Generic;
using System.Globalization;
using Autofac;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Form;
using PriviZo.PPTFile;
using SylaTec;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Editor operations on 3D text: inserting a text box, changing letter case, and the events the
    /// text panels raise for one another.
    /// </summary>
    public static class Text3DUtility
    {
        public static Action onClearTextStyle;
        public static Action onDlgParagraphTextChange;
        public static Action onShortcutKeyTextChange;

        /// <summary>
        /// Adds an empty text box with this direction to the current page, selects it and starts editing it.
        /// An empty box is removed again when it loses the selection (AutoDeleteText).
        /// </summary>
        public static void CreateTextByDirection(TextDirection direction)
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            if (file == null || file.CurrentPage == null)
            {
                return;
            }
            OnCancelDragCreateText();
            // An empty text left in the selection goes now, not once the new one is selected (its
            // removal clears the selection).
            DependencyInjection.Container.Resolve<ItemSelection>().Select(null);
            ItemDataText data = new ItemDataText();
            data.TextDirection = direction;
            ItemText itemText = new ItemText(data);
            FileManager.Instance.AddItem(file, file.CurrentPage, itemText);
            DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(file, file.CurrentPage, itemText);
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { itemText });
            Text3DInputUtility.Instance.ShowInput<FlyingText3DInput>(itemText);
        }

        /// <summary>
        /// Ends the text input when an item is added while a text is being edited.
        /// </summary>
        public static void OnCancelDragCreateText()
        {
            if (Text3DInputUtility.Instance.isFocus)
            {
                Text3DInputUtility.Instance.DeactivateInput();
            }
        }

        public static bool IsCanAutoAdjustBorder(ItemText itemText)
        {
            return itemText != null && itemText.itemDataText.IsAutoAdjustBorder;
        }

        /// <summary>
        /// Changes the letter case of the edited characters; the styles of the characters stay.
        /// </summary>
        public static void SetCaseValue(RichTextChangeCaseType caseType, Dictionary<BaseInstance, List<ItemText>> editItemTexts)
        {
            System.Globalization.TextInfo culture = CultureInfo.CurrentCulture.TextInfo;
            foreach (var charInfos in EditItemTextExtension.CollectEditChars(editItemTexts))
            {
                bool wordStart = true;
                bool sentenceStart = true;
                foreach (var charInfo in charInfos)
                {
                    char c = charInfo.charStr;
                    switch (caseType)
                    {
                        case RichTextChangeCaseType.UpperFirstLetter:
                            c = sentenceStart ? culture.ToUpper(c) : culture.ToLower(c);
                            break;
                        case RichTextChangeCaseType.LowerAllLetter:
                            c = culture.ToLower(c);
                            break;
                        case RichTextChangeCaseType.UpperAllLetter:
                            c = culture.ToUpper(c);
                            break;
                        case RichTextChangeCaseType.UpperFirstLetterPerWord:
                            c = wordStart ? culture.ToUpper(c) : culture.ToLower(c);
                            break;
                        case RichTextChangeCaseType.UpperLowerConvert:
                            c = char.IsUpper(c) ? culture.ToLower(c) : culture.ToUpper(c);
                            break;
                    }
                    charInfo.charStr = c;
                    if (char.IsLetterOrDigit(c))
                    {
                        wordStart = sentenceStart = false;
                    }
                    else
                    {
                        wordStart = true;
                        sentenceStart |= c == '.' || c == '!' || c == '?' || c == '\n';
                    }
                }
            }
            foreach (var kv in editItemTexts)
            {
                foreach (var itemText in kv.Value)
                {
                    if (itemText != null)
                    {
                        itemText.itemDataText.Text = ParagraphHelper.GetText(itemText.ParagraphInfo);
                    }
                }
            }
        }

        /// <summary>
        /// A tag change on table cells can change their heights, so the tables lay out their
        /// cells again.
        /// </summary>
        public static void SetFormTagChange(RichTextTagType tagType, Dictionary<BaseInstance, List<ItemText>> editItemTexts)
        {
            foreach (var kv in editItemTexts)
            {
                ItemFormComp itemFormComp = kv.Key as ItemFormComp;
                if (itemFormComp != null)
                {
                    FormDisplayManager.Instance.RefCellTextHeight(itemFormComp);
                }
            }
        }

    }
}
