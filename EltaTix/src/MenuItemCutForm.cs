/*
 * Builds the context-menu entry that cuts the current selection and handles its hover, press and
 * click visuals. Create loads the shared item prefab from the asset bundle, sets the localized
 * label and the Ctrl+X hint, caches the Text and Image children and the background sprites, and
 * picks the disabled or normal cut icon from isActive. The pointer handlers swap BG between spList
 * entries and track hover with _isSelected. The click handler sends a single selected form to its
 * own cut routine and every other selection to the shared clipboard cut, then closes the menu. All
 * handlers depend on Create having set beg, BG and spList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.InputEvent;
using Autofac;
using GalroRo;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// While the inherited isActive is false, every pointer handler does nothing.
    /// </summary>
    internal class MenuItemCutForm : MenuItem
    {
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        /// <summary>
        /// Set by an accepted enter and cleared by the next exit, so OnExit resets the background
        /// only when a hover is in effect.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Index 1 is shown on hover and index 0 on press, so the loaded list needs at least two
        /// sprites.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();

        public override GameObject Create()
        {
            // Called before the prefab load, so they run even when Create ends up returning null.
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
                    // The label is looked up by localization ID; the Ctrl+X hint is a fixed
                    // string.
                    Name.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("MENU_Cut");
                }
                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "Ctrl+X";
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

                // Replaces the empty list created at field initialization with the bundle's
                // background sprites.
                spList = LoadABResourceForPrefabsBGSprite();

                // The inactive path colors the label and hint with a rich-text tag and loads the
                // sprite ending in _dis; the active path loads the one ending in _nor.
                if (isActive == false)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Cut_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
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
            // Null when the bundle load failed, after the failure is logged.
            return beg;
        }
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // IsChildOf also accepts beg itself, so the root and all of its children react.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // A repeated enter first clears the old hover through OnExit before applying
                    // spList[1] again.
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
                // No target check here, so any exit event clears an active hover.
                if (_isSelected)
                {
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
                    // The pressed sprite does not touch _isSelected, so the next exit still resets
                    // the background.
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
                    // With exactly one selected ItemFormComp the cut goes through that form's
                    // FocusItemForm; a null selection, an empty one, a non-form item or two or
                    // more items all use ClipboardCopy.CutItems.
                    var selectItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                    if (selectItems != null)
                    {
                        if (selectItems.Count == 1)
                        {
                            PriviZo.Form.ItemFormComp itemFormComp = selectItems[0] as PriviZo.Form.ItemFormComp;
                            if (itemFormComp == null)
                            {
                                ClipboardCopy.Instance.CutItems();
                            }
                            else
                            {
                                // A form root without FocusItemForm leaves the selection uncut,
                                // but the menu still closes below.
                                FocusItemForm itemForm = itemFormComp.Root.GetComponent<FocusItemForm>();
                                if (itemForm != null)
                                {
                                    itemForm.OnCut();
                                }
                            }
                        }
                        else
                        {
                            ClipboardCopy.Instance.CutItems();
                        }
                    }
                    else
                    {
                        ClipboardCopy.Instance.CutItems();
                    }

                    // Reached after every cut branch, so a click on the item always closes the
                    // context menu.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }

    }
}
