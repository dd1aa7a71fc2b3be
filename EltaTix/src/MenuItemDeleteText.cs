/*
 * Builds the context-menu row that deletes text at the current text input, and keeps the row's
 * background in step with the mouse. Create loads the shared row prefab from the asset bundle,
 * sets the localised label, leaves the shortcut hint empty and chooses the enabled or disabled
 * icon. The hover handlers and the press handler switch between two bundle background sprites. A
 * click inside the row deletes through the shared text-input utility and closes the menu. All
 * handlers are gated on the inherited isActive flag, so a disabled row never reacts.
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

namespace EltaTix
{
    class MenuItemDeleteText : MenuItem
    {
        Text Name = null;
        Text ShortCutKey = null;
        Image BG = null;
        Image Icon = null;
        /// <summary>
        /// Hover state: set by OnEnter and cleared by OnExit, so that a second enter resets the
        /// background cleanly.
        /// </summary>
        bool _isSelected = false;
        /// <summary>
        /// Filled in Create and indexed as 0 for pressed and 1 for hover, so it must hold at least
        /// two sprites.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();

        public override GameObject Create()   //必须要重载此方法，否则为默认布局
        {
            // Registers the click, enter, exit and down handlers. These later read beg, BG and
            // spList, which the rest of Create fills.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();
            beg = LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_DELETE");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // The row shows no shortcut; the empty text still gets the colour tag when the
                    // row is disabled.
                    ShortCutKey.text = "";
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }

                spList = LoadABResourceForPrefabsBGSprite();
                // Only a disabled row gets the _dis icon and greyed texts; an enabled row gets the
                // _nor icon and keeps plain text.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteItem_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteItem_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error: obj为null  ##");
            }

            // Returns null when the bundle gave no prefab, after the failure has been logged.
            return beg;
        }
        /// <summary>
        /// Reacts only when the event target is the row itself or lies below it in the hierarchy.
        /// </summary>
        protected override void OnEnter(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // If the row is already hovered, OnExit clears it first, so the flag and
                    // background are then set fresh.
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    BG.sprite = spList[1];
                }
            }
        }
        /// <summary>
        /// Does not check the target: any exit while the row is hovered removes the background and
        /// clears the flag.
        /// </summary>
        protected override void OnExit(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    BG.sprite = null;
                    _isSelected = false;
                }
            }
        }

        /// <summary>
        /// Shows the pressed sprite for a press inside this row.
        /// </summary>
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
        /// Shows the pressed sprite, then deletes through the input held by Text3DInputUtility,
        /// which also sends a value change, and closes the context menu.
        /// </summary>
        protected override void OnClick(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];

                    Text3DInputUtility.Instance.input.DeleteAndSendValueChange();
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
