/*
 * Builds the context-menu row that opens the hyperlink dialog for one object that can carry a
 * hyperlink. The three-argument constructor supplies that object, whether the row reads as editing
 * an existing link, and whether the dialog may change the link's text. Create loads the shared row
 * prefab, picks one of two localised labels from isEdit, shows the Ctrl+K hint and sets the
 * enabled or disabled icon. Hover and press events swap the row background. A click closes the
 * menu and opens the dialog when the object and the dialog module both allow it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.InputEvent;
using MultiLanguage;
using DG.Tweening;
using PriviZo;
using InputEvent = PriviZo.InputEvent;
using UnityEngine.Events;
using PriviZo.DataProvider;
using PriviZo.Hyperlink;
using PriviZo.FlyingText3D.ItemText;

namespace EltaTix
{
    class MenuItemHyperlink : MenuItem
    {
        Text Name = null;
        Text ShortCutKey = null;
        Image BG = null;
        Image Icon = null;
        bool _isSelected = false;
        /// <summary>
        /// Chooses the label: true gives the set-hyperlink text, false the plain hyperlink text.
        /// </summary>
        bool isEdit = false;

        /// <summary>
        /// Passed on to the hyperlink dialog along with the object; this row only carries the flag
        /// and does not read it itself.
        /// </summary>
        bool _canChangeText = false;
        /// <summary>
        /// The object the dialog will edit. Only the three-argument constructor sets it, and
        /// OnClick reads it.
        /// </summary>
        PriviZo.Hyperlink.IHyperlinkInstance HyperlinkItem = null;

        List<Sprite> spList = new List<Sprite>();
        /// <summary>
        /// Stores the object and the two flags, which Create and OnClick read later.
        /// </summary>
        public MenuItemHyperlink(bool isEdit, PriviZo.Hyperlink.IHyperlinkInstance item, bool canChangeText)
        {
            HyperlinkItem = item;
            this.isEdit = isEdit;
            this._canChangeText = canChangeText;
        }

        /// <summary>
        /// Leaves HyperlinkItem null, so a click on a row built this way has no object to hand to
        /// the dialog.
        /// </summary>
        public MenuItemHyperlink()
        {
        }

        public override GameObject Create()   //必须要重载此方法，否则为默认布局
        {
            // Registers only the click, enter and exit handlers. The OnDown override below relies
            // on other code to be called.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            beg = LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    // Edit mode and add mode share one row and differ only in the label text.
                    if (isEdit)
                    {
                        Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_SETHYPERLINK"); ;
                    }
                    else
                    {
                        Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_HYPERLINK");
                    }
                }
                else if (Name == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "Ctrl+K";
                }
                else if (ShortCutKey == null)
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
                // A disabled row gets the _dis icon and its label and Ctrl+K hint wrapped in a
                // fixed colour tag; an enabled row gets the _nor icon.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_EditHyperlink_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_EditHyperlink_nor");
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
                // Hover applies only to targets inside this row's hierarchy; the hover sprite is
                // index 1 of the bundle list.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    if (_isSelected)
                    {
                        // A second enter first clears the existing hover through OnExit and then
                        // sets it again.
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
                    // Removing the sprite leaves the row's plain background, and clearing the flag
                    // lets the next enter start clean.
                    BG.sprite = null;
                    _isSelected = false;
                }
            }
        }
        protected override void OnDown(InputEvent.MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                }
            }
        }

        /// <summary>
        /// Shows the pressed sprite and closes the context menu before any dialog opens.
        /// </summary>
        protected override void OnClick(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                    UIManager.Instance.Close<DlgContextMenu>();
                    // The dialog opens only if the object allows a hyperlink and the
                    // DlgHyperlinkMain module is active; otherwise the click just closes the menu.
                    if (HyperlinkItem.CanSetHyperlink && ModuleUIManager.Instance.IsItemActive("DlgHyperlinkMain"))
                    {
                        DlgHyperlinkMain obj = UIManager.Instance.Open<DlgHyperlinkMain>();
                        // The opened dialog receives the object and the text-change permission.
                        obj.SetCurrentItem(HyperlinkItem, _canChangeText);
                    }
                }
            }
        }
    }
}
