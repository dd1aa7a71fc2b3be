/*
 * Builds one context-menu entry that copies the current selection, and drives its hover, press and
 * click visuals from mouse events. Create loads a shared item prefab from an asset bundle. It
 * fills in the localized label, the Ctrl+C hint and an icon, and caches the child Text and Image
 * components the handlers use later. The enter, exit and down handlers swap the background sprite
 * between entries of spList and track hover in _isSelected. The click handler picks a copy path
 * from the selection and then closes the context menu. Create must run before any handler, since
 * they all read beg, BG and spList.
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
    /// Every handler returns at once while the inherited isActive is false, so an inactive entry
    /// keeps only the look Create gave it.
    /// </summary>
    internal class MenuItemCopyForm : MenuItem
    {
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        /// <summary>
        /// True between an accepted enter and the next exit, so OnExit clears the hover background
        /// only once per hover.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Background sprites from the bundle: index 1 is the hover look and index 0 the pressed
        /// look, so the list must hold at least two entries before the pointer reaches the item.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();

        public override GameObject Create()
        {
            // These base-class calls run before the prefab load, so they happen even when Create
            // then returns null.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // beg is the inherited root object that every handler tests the event target against.
            beg = LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                                      "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    // The label comes from the localization table by ID, while the shortcut hint
                    // below is a fixed string.
                    Name.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("MENU_Copy");
                }
                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "Ctrl+C";
                }
                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }
                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }

                spList = LoadABResourceForPrefabsBGSprite();

                // An inactive item gets its label and hint wrapped in a rich-text color tag and
                // the icon ending in _dis; an active one gets the icon ending in _nor and
                // unchanged text.
                if (isActive == false)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Copy_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
				else
				{
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Copy_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error: obj为null  ##");
            }
            // Null here means the bundle load failed and was logged; callers get null back.
            return beg;
        }
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // IsChildOf is also true when the target is beg itself, so events on the root or
                // any child count.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // Entering again while already hovered first runs OnExit, which clears the
                    // background, and then the hover sprite is set afresh.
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
                // Exit does not check the target, so any exit event after a hover clears the
                // background.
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
                    // Pressing shows spList[0] but leaves _isSelected unchanged, so a later exit
                    // still clears it.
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
                    // A single selected form goes to its own copy handler, and a null, empty or
                    // multi-item selection goes to the shared clipboard copy; for example, three
                    // selected items reach CopyItems, while one ItemFormComp reaches
                    // FocusItemForm.OnCopy.
                    var selectItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                    if (selectItems != null)
                    {
                        if (selectItems.Count == 1)
                        {
                            PriviZo.Form.ItemFormComp itemFormComp = selectItems[0] as PriviZo.Form.ItemFormComp;
                            if (itemFormComp == null)
                            {
                                ClipboardCopy.Instance.CopyItems();
                            }
                            else
                            {
                                // If the form's root has no FocusItemForm, nothing is copied, yet
                                // the menu below still closes.
                                FocusItemForm itemForm = itemFormComp.Root.GetComponent<FocusItemForm>();
                                if (itemForm != null)
                                {
                                    itemForm.OnCopy();
                                }
                            }
                        }
                        else
                        {
                            ClipboardCopy.Instance.CopyItems();
                        }
                    }
                    else
                    {
                        ClipboardCopy.Instance.CopyItems();
                    }
                    // Runs after every copy branch, so a click on the item always closes the
                    // context menu.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }

    }
}
