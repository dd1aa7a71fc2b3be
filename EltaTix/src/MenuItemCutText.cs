/*
 * Builds one row of the right-click context menu that cuts the focused text, and drives the row's
 * look from mouse events. Create loads a shared menu-row prefab from an asset bundle and fills in
 * the label, the shortcut hint and the icon. It picks enabled or greyed styling from the inherited
 * isActive flag. The enter, exit and down handlers swap the row background between a hover sprite,
 * a pressed sprite and none. A click performs the cut and closes the menu, and every handler does
 * nothing while isActive is false.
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
    class MenuItemCutText : MenuItem
    {
        Text Name = null;
        Text ShortCutKey = null;
        Image BG = null;
        Image Icon = null;
        /// <summary>
        /// True while the hover background is shown; OnEnter sets it and OnExit clears it.
        /// </summary>
        bool _isSelected = false;
        /// <summary>
        /// Background sprites from the bundle. Index 1 is the hover look and index 0 the pressed
        /// look, so the list needs at least two entries by the time a handler runs.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();

        public override GameObject Create()   //必须要重载此方法，否则为默认布局
        {
            // Registers the click, enter, exit and down handlers. They read beg, BG and spList,
            // which are only filled later in this method.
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
                    // The label comes from the localisation table, so it follows the current
                    // language.
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_CUT");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "Ctrl+X";
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }

                spList = LoadABResourceForPrefabsBGSprite();
                // A disabled row gets the _dis icon and both texts wrapped in a fixed rich-text
                // colour tag; an enabled row gets the _nor icon and plain text.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Cut_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        // Wrapping uses the text already set above, e.g. "Ctrl+X" becomes
                        // "<color=#BEBEBEFF>Ctrl+X</color>".
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Cut_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error: obj为null  ##");
            }
            // Null here means the prefab could not be loaded, and the failure has already been
            // logged.
            return beg;
        }
        /// <summary>
        /// Marks the row as hovered only when the event target is this row's object or one of its
        /// children.
        /// </summary>
        protected override void OnEnter(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // A repeated enter first runs OnExit, which clears the background and the
                    // flag, and then sets both again.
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
        /// Clears the hover background whatever the event target, but only if the row is currently
        /// marked as hovered.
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
        /// Shows the pressed background when the press lands inside the row. It stays until an exit
        /// or an enter replaces it.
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
        /// For clicks inside this row, cuts through a new FocusItemText helper and then closes the
        /// whole context menu.
        /// </summary>
        protected override void OnClick(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    //Ctrl+X
                    FocusItemText cut = new FocusItemText();
                    cut.CutForContextMenu();
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
