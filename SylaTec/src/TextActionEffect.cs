/*
 * Connects ActionModule text effects to ItemText objects. A before-value hook reports a text's
 * current bold, italic, font family or size. Listeners apply an effect, restore the saved value
 * when it stops, or set a font size, each by rewriting rich-text tags over the whole text and then
 * calling UpdateText. Every handler first resolves the GameObject to an ItemText through
 * FileManager and does nothing when that fails. Init installs the hook and listeners once; Release
 * clears them.
 */
using PriviZo.FlyingText3D.ItemText;
using PriviZo.ActionComponent;
using PriviZo.FlyingText3D;
using System.Collections.Generic;
using UnityEngine;

namespace SylaTec
{
    internal class TextActionEffect
    {
        /// <summary>
        /// Guards Init so the hook and listeners are added only once until Release resets it.
        /// </summary>
        private static bool isInit;

        internal static void Init()
        {
            if (!isInit)
            {
                // 给其拥有的中间层动画模块提供对接控制文本属性变化的入口
                // 强制控制并保存文本旧属性的获取入口
                PriviZo.ActionComponent.ActionModule.Instance.OnGetBeforeEffectValue = OnGetBeforeEffectValue;

                // 监听来自底层动画模块中，文本属性发生改变的入口是否发生了变化
                ActionModuleEvent.OnSetFontEffectEvent.AddListener(OnSetFontEffectEvent);
                ActionModuleEvent.OnStopFontEffectEvent.AddListener(OnStopFontEffectEvent);
                ActionModuleEvent.OnSetTextFontSizeEvent.AddListener(OnSetTextFontSizeEvent);
                isInit = true;
            }
        }

        internal static void Release()
        {
            // The hook is set to null outright, which drops whatever delegate is assigned at that
            // moment.
            PriviZo.ActionComponent.ActionModule.Instance.OnGetBeforeEffectValue = null;
            ActionModuleEvent.OnSetFontEffectEvent.RemoveListener(OnSetFontEffectEvent);
            ActionModuleEvent.OnStopFontEffectEvent.RemoveListener(OnStopFontEffectEvent);
            ActionModuleEvent.OnSetTextFontSizeEvent.RemoveListener(OnSetTextFontSizeEvent);
            isInit = false;
        }

        /// <summary>
        /// Returns a bool for bold or italic, the family name for font family, and RichInfo.size
        /// for every other style. Returns null when the object is null or does not resolve to an
        /// ItemText.
        /// </summary>
        private static object OnGetBeforeEffectValue(GameObject textObj, TextEffectStyle textEffectStyle)
        {
            object beforeEffectValue = null;
            if (textObj != null)
            {
                ItemText itemText = GalroRo.FileManager.Instance.GetItem(textObj) as ItemText;
                if (itemText != null)
                {
                    if (textEffectStyle == TextEffectStyle.Font_Bold || textEffectStyle == TextEffectStyle.Font_Italic)
                    {
                        if (textEffectStyle == TextEffectStyle.Font_Bold)
                        {
                            beforeEffectValue = itemText.itemDataText.RichInfo.isBold;
                        }
                        else
                        {
                            beforeEffectValue = itemText.itemDataText.RichInfo.isItalic;
                        }
                    }
                    else if (textEffectStyle == TextEffectStyle.Font_FontFamilyName)
                    {
                        beforeEffectValue = itemText.itemDataText.RichInfo.fontFamilyName;
                    }
                    else
                    {
                        // Any style other than bold, italic and font family, including font size,
                        // falls back to the size.
                        beforeEffectValue = itemText.itemDataText.RichInfo.size;
                    }
                }
            }

            return beforeEffectValue;
        }

        /// <summary>
        /// The value is turned into tag text with ToString, so a bool true becomes "True". A null
        /// value throws for the three handled styles.
        /// </summary>
        private static void OnSetFontEffectEvent(GameObject textObj, TextEffectStyle textEffectStyle, object value, int _paragraphInfoIndex)
        {
            if (textObj != null)
            {
                ItemText itemText = GalroRo.FileManager.Instance.GetItem(textObj) as ItemText;
                if (itemText != null)
                {
                    List<Paragraph> paragraphInfo = new List<Paragraph>();
                    // -1 selects every paragraph. Any other number picks a single paragraph and
                    // must be a valid index into ParagraphInfo.
                    if (_paragraphInfoIndex == -1)
                    {
                        paragraphInfo.AddRange(itemText.ParagraphInfo);
                    }
                    else
                    {
                        paragraphInfo.Add(itemText.ParagraphInfo[_paragraphInfoIndex]);
                    }

                    switch (textEffectStyle)
                    {
                        case TextEffectStyle.Font_Bold:
                            // The character range passed is always 0 to the full text length,
                            // whether one paragraph or all were chosen.
                            SelectionRichEffect.SetSelectionRichEffect(paragraphInfo, RichTextTagType.Bold, value.ToString(), 0, itemText.Text.Length);
                            break;
                        case TextEffectStyle.Font_Italic:
                            SelectionRichEffect.SetSelectionRichEffect(paragraphInfo, RichTextTagType.Italic, value.ToString(), 0, itemText.Text.Length);
                            break;
                        case TextEffectStyle.Font_FontFamilyName:
                            SelectionRichEffect.SetSelectionRichEffect(paragraphInfo, RichTextTagType.FontFamilyName, value.ToString(), 0, itemText.Text.Length);
                            break;
                        // Other styles change no tags here, but the text is still refreshed below.
                        default:
                            break;
                    }

                    // The refresh runs after every resolved event, even when no case matched.
                    itemText.UpdateText(false, true);
                }
            }
        }

        /// <summary>
        /// beforeEffectValue is the value saved when the effect started. For bold and italic it is
        /// cast to bool, so a null or non-bool value there throws.
        /// </summary>
        private static void OnStopFontEffectEvent(GameObject textObj, TextEffectStyle _curRunEffectStyle, object beforeEffectValue, int _paragraphInfoIndex)
        {
            if (textObj != null)
            {
                ItemText itemText = GalroRo.FileManager.Instance.GetItem(textObj) as ItemText;
                if (itemText != null)
                {
                    List<Paragraph> paragraphInfo = new List<Paragraph>();
                    if (_paragraphInfoIndex == -1)
                    {
                        paragraphInfo.AddRange(itemText.ParagraphInfo);
                    }
                    else
                    {
                        paragraphInfo.Add(itemText.ParagraphInfo[_paragraphInfoIndex]);
                    }

                    switch (_curRunEffectStyle)
                    {
                        case PriviZo.ActionComponent.TextEffectStyle.Font_Bold:

                            // A true saved value reapplies the tag across the text. A false one
                            // instead clears the flag directly on each character's rich info in
                            // the range.
                            if ((bool)beforeEffectValue)
                            {
                                SelectionRichEffect.SetSelectionRichEffect(paragraphInfo, RichTextTagType.Bold
                                    , "true"
                                    , 0, itemText.Text.Length);
                            }
                            else
                            {
                                List<CharInfo> charInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, 0, itemText.Text.Length);
                                for (int i = 0; i < charInfos.Count; i++)
                                {
                                    charInfos[i].richInfo.isBold = false;
                                }
                            }
                            break;
                        case PriviZo.ActionComponent.TextEffectStyle.Font_Italic:
                            if ((bool)beforeEffectValue)
                            {
                                SelectionRichEffect.SetSelectionRichEffect(paragraphInfo, RichTextTagType.Italic
                              , "true"
                              , 0, itemText.Text.Length);
                            }
                            else
                            {
                                List<CharInfo> charInfos = ParagraphHelper.GetRangeCharInfos(paragraphInfo, 0, itemText.Text.Length);
                                for (int i = 0; i < charInfos.Count; i++)
                                {
                                    charInfos[i].richInfo.isItalic = false;
                                }
                            }
                            break;
                        case PriviZo.ActionComponent.TextEffectStyle.Font_FontFamilyName:
                            // Font family is restored by writing the saved name back as a tag.
                            // Size and any other style fall into the empty default case.
                            SelectionRichEffect.SetSelectionRichEffect(paragraphInfo, RichTextTagType.FontFamilyName
                                , beforeEffectValue.ToString()
                                , 0, itemText.Text.Length);
                            break;
                        default:

                            break;
                    }
                    itemText.UpdateText(false, true);
                }
            }
        }

        /// <summary>
        /// Font size applies to every paragraph, with no paragraph index. The float is formatted
        /// with the current culture, so 12.5 becomes "12.5" or "12,5" depending on the decimal
        /// separator.
        /// </summary>
        private static void OnSetTextFontSizeEvent(GameObject textObj, float textFontSize)
        {
            if (textObj != null)
            {
                ItemText itemText = GalroRo.FileManager.Instance.GetItem(textObj) as ItemText;
                if (itemText != null)
                {
                    SelectionRichEffect.SetSelectionRichEffect(itemText.ParagraphInfo, RichTextTagType.Size
                                    , textFontSize.ToString()
                                    , 0, itemText.Text.Length);
                    itemText.UpdateText(false, true);
                }
            }
        }
    }

}
