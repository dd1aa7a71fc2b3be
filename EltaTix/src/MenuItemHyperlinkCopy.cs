/*
 * Builds the context-menu row that copies a hyperlink to the clipboard as a new text object
 * carrying that link. The constructor takes the object holding the link and disables the row when
 * the link data is page-switch data. Create loads the shared row prefab, sets the localised label,
 * leaves the shortcut empty and chooses the enabled or disabled icon from isActive. Hover and
 * press events swap the row background. A click builds a fresh text object from the link's visible
 * text, attaches the link data to it, places it on the clipboard and closes the menu.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.InputEvent;
using MultiLanguage;
using DG.Tweening;
using PriviZo;
using InputEvent = PriviZo.InputEvent;
using UnityEngine.Events;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.Hyperlink;
using PriviZo.FlyingText3D.ItemText;

namespace EltaTix
{
    class MenuItemHyperlinkCopy : MenuItem
    {
        Text Name = null;
        Text ShortCutKey = null;
        Image BG = null;
        Image Icon = null;
        bool _isSelected = false;
        /// <summary>
        /// Source of both the visible text and the hyperlink data. Only the one-argument
        /// constructor sets it.
        /// </summary>
        PriviZo.Hyperlink.IHyperlinkInstance HyperlinkItem = null;
        List<Sprite> spList = new List<Sprite>();
        /// <summary>
        /// Runs before Create, so the isActive value chosen here decides whether Create shows the
        /// greyed look.
        /// </summary>
        public MenuItemHyperlinkCopy(PriviZo.Hyperlink.IHyperlinkInstance item)
        {
            HyperlinkItem = item;

            // Page-switch links get a disabled row, so every handler ignores events and nothing
            // can be copied.
            if (HyperlinkItem.GetHyperlinkData() is HyperlinkSwitchPageData)
            {
                isActive = false;
            }
        }

        public MenuItemHyperlinkCopy()
        {
        }

        public override GameObject Create()   //必须要重载此方法，否则为默认布局
        {
            // Registers click, enter and exit only. Create itself does not register the press
            // handler.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            beg = LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_COPYHYPERLINK");
                }
                else if (Name == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "";
                }
                else if (Name == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }

                spList = LoadABResourceForPrefabsBGSprite();
                // A disabled row, such as one for a page-switch link, gets the _dis icon and
                // greyed texts.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_CopyHyperlink_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_CopyHyperlink_nor");
                }
            }
            else if (beg == null)
            {
                Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error: obj为null  ##");
            }

            return beg;
        }
        protected override void OnEnter(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Sets the hover sprite, index 1, only for targets inside this row.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    if (_isSelected)
                    {
                        // Resets an existing hover through OnExit before it is set again.
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    BG.sprite = spList[1];
                }
            }
        }
        protected override void OnExit(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    // Drops the background and the hover flag only if the row was hovered.
                    BG.sprite = null;
                    _isSelected = false;
                }
            }
        }
        protected override void OnDown(InputEvent.MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                // Shows the pressed sprite, index 0, for a press inside this row.
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                }
            }
        }

        protected override void OnClick(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                    // The as cast gives null when the copy data is not HyperlinkCopyData, and
                    // copyData is read later for its link data.
                    HyperlinkCopyData copyData = HyperlinkItem.GetCopyHyperlinkData() as HyperlinkCopyData;
                    PriviZo.FlyingText3D.TextInfo textInfo = PriviZo.FlyingText3D.TextInfo.DefaultTextInfo();
                    // Text taken from char infos carries the text of all characters sharing the
                    // same link; any other object supplies the content stored in the copy data.
                    if (HyperlinkItem is CharInfoHyperlinkHelper)
                    {
                        textInfo.text = (HyperlinkItem as CharInfoHyperlinkHelper).GetCharInfoWithSameData().GetString();
                    }
                    else
                    {
                        textInfo.text = copyData.Content;
                    }
                    
                    // The paragraph layout is rebuilt on textInfo in place, before textInfo is
                    // copied into item data.
                    PriviZo.FlyingText3D.TextDataConversionUtility.AssembleParagraphs(ref textInfo); //每段的第一个CI会有一个换行符标记
                    ItemDataText itemData = new ItemDataText();
                    itemData.CopyFrom(textInfo);
                    ItemText itemText = new ItemText(itemData);
                    // The range starts at 0 and ends one past the text length, e.g. a 5-character
                    // text gives 0 and 6.
                    CharInfoHyperlinkHelper charInfoHyperlink = new CharInfoHyperlinkHelper(itemText, 0, itemText.Text.Length + 1);
                    // The link data from the copy data is applied through this helper. The helper
                    // itself is not kept, and only itemText goes to the clipboard.
                    charInfoHyperlink.SetHyperlinkData(copyData.HyperlinkData);
                    ClipboardCopy.Instance.CopyItems(new List<BaseInstance> { itemText });
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
