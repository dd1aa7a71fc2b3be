/*
 * Provides the Paste context-menu entry. It pastes into the focused view item when one is selected
 * and otherwise falls back to the clipboard manager. Create loads the shared prefab, shows the
 * localized paste label with a Ctrl+V shortcut, and picks the _nor or _dis icon based on isActive.
 * The enter, down, click and exit handlers swap the BG sprite among spList[1], spList[0] and null,
 * with _isSelected tracking hover. All of them return early for an inactive item.
 */
using System.IO;
using Autofac;
using PriviZo.Clipboard;
using UnityEngine;
using UnityEngine.UI;
using MultiLanguage;
using PriviZo.DataProvider.BaseData;
using PriviZo.InputEvent;

namespace EltaTix
{
    class MenuItemPasteItems : MenuItem
    {
        private Text Name = null;

        private Text ShortCutKey = null;


        private Image BG = null;
        private Image Icon = null;

        /// <summary>
        /// Set on hover so OnExit knows there is a highlight to clear.
        /// </summary>
        private bool _isSelected = false;
        private System.Collections.Generic.List<Sprite> spList = new System.Collections.Generic.List<Sprite>();

        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // A failed load leaves beg null. Create then logs a warning and returns null, and the
            // handlers must not be reached.
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_PASTE");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPaste ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.Warning);
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // Only the displayed hint. Nothing here binds the key.
                    ShortCutKey.text = "Ctrl+V";
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPaste ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.Warning);
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPaste ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.Warning);
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPaste ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.Warning);
                }

                spList = LoadABResourceForPrefabsBGSprite();
                //非正常可选项
                if (!isActive)
                {
                    // For an inactive item, the icon becomes the _dis sprite and both the label
                    // and Ctrl+V are wrapped in a color tag.
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Paste_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Paste_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemPaste ,func:Create() ,error: obj为null  ##", LogHelper.LogType.Warning);
            }
            return beg;
        }

        override protected void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (!isActive)
                return;
            // The hit test accepts beg itself as well as any descendant.
            if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
            {
                if (_isSelected)
                {
                    // Resets the current highlight through OnExit before setting it again.
                    OnExit(eventInfo);
                }

                _isSelected = true;
                BG.sprite = spList[1];
            }
        }

        override protected void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (!isActive)
                return;
            if (_isSelected)
            {
                BG.sprite = null;
                _isSelected = false;
            }
        }

        override protected void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (!isActive)
                return;
            if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
            {
                BG.sprite = spList[0];
            }
        }
        override protected void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (!isActive)
                return;
            if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
            {
                BG.sprite = spList[0];
                

                // Records whether a FocusItem handled the paste, so the clipboard fallback runs
                // only when none did.
                bool IsViewOper = false;

                // The current selection comes from the Autofac container. Only the first selected
                // item's Root is checked for a FocusItem component.
                var viewControlAccessor = Autofac.DependencyInjection.Container.Resolve<SylaTec.ItemSelection>();
                var listItems =viewControlAccessor.GetSelectedItems();
                // A null or empty selection, or a first item without FocusItem, leaves IsViewOper
                // false. With two selected items where the first has a FocusItem, only that item's
                // OnPaste runs and the clipboard is not used.
                if (listItems != null && listItems.Count > 0)
                {
                    var focusItem = listItems[0].Root.GetComponent<FocusItem>();
                    if (focusItem != null)
                    {
                        IsViewOper = true;
                        focusItem.OnPaste();
                    }
                }
                // The menu is closed after any view paste but before the clipboard fallback.
                UIManager.Instance.Close<DlgContextMenu>();
                if (!IsViewOper)
                {
                    ClipboardManager.Instance.InvokePaste();
                }
            }
        }
    }
}
