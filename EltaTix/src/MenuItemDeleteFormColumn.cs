/*
 * Builds the context-menu entry that deletes a table column, with the same hover and press
 * background handling as the other entries. Create loads the shared prefab, sets a fixed label and
 * an empty shortcut hint, caches the Text and Image children and the background sprites, and picks
 * the disabled or normal icon from isActive. A click on the item runs FormOperation.DeleteColumn
 * inside a try block, logs any exception, and closes the menu unless isAutoCloseSelf was cleared.
 */
using PriviZo.InputEvent;
using GalroRo;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    internal class MenuItemDeleteFormColumn : MenuItem
    {
        /// <summary>
        /// Defaults to true; set it false to keep the context menu open after the click.
        /// </summary>
        public bool isAutoCloseSelf = true;
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        private bool _isSelected = false;
        /// <summary>
        /// Index 1 is the hover sprite and index 0 the pressed one, so at least two sprites must be
        /// loaded.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();

        public override GameObject Create()
        {
            // These run before the prefab load, even when Create then returns null.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            beg = LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                                      "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    // A fixed label literal, not a localization ID.
                    Name.text = "删除列";
                }
                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = string.Empty;
                }
                // Unlike the other entries, a missing Icon or BG child is not logged here.
                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                BG = beg.transform.Find("BG").GetComponent<Image>();
                spList = LoadABResourceForPrefabsBGSprite();

                // The inactive path colors the texts and loads the icon ending in _dis; the active
                // path loads the one ending in _nor.
                if (isActive == false)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteFormColumn_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteFormColumn_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error: obj为null  ##");
            }
            return beg;
        }

        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // IsChildOf also returns true for beg itself.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // A repeated enter clears the old hover through OnExit before spList[1] is
                    // applied again.
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }
                    _isSelected = true;

                    BG.sprite = spList[1];
                }
            }
        }
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    // Runs for any exit event once a hover is set, because the target is not
                    // checked.
                    BG.sprite = null;
                    _isSelected = false;
                }
            }
        }
        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                }
            }
        }
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // The pressed sprite is shown before the delete runs.
                    BG.sprite = spList[0];


                    // Any exception from the delete is logged and swallowed, so the menu still
                    // closes afterwards.
                    try
                    {
                        // No column or table is passed in, so which column goes is left to
                        // FormOperation.
                        new FormOperation().DeleteColumn();
                    }
                    catch(Exception eX)
                    {
                        LogHelper.LogError(eX, "");
                    }

                    if (isAutoCloseSelf)
                    {
                        UIManager.Instance.Close<DlgContextMenu>();
                    }
                }
            }
        }
    }
}
