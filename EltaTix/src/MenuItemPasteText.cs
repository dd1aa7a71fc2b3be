/*
 * Provides a Paste context-menu entry that pastes through the FocusItemText component of the first
 * selected item. Create builds the same prefab as the other menu items, with the localized paste
 * label, a Ctrl+V shortcut and an enabled or disabled icon. Hover, press and click swap the BG
 * sprite between spList entries, and exit clears it. Every handler returns early for an inactive
 * item.
 */
using System.IO;
using Autofac;
using PriviZo.Clipboard;
using UnityEngine;
using UnityEngine.UI;
using MultiLanguage;
using PriviZo.InputEvent;

namespace EltaTix
{
    class MenuItemPasteText : MenuItem
    {
        private Text Name = null;

        private Text ShortCutKey = null;


        private Image BG = null;
        private Image Icon = null;

        /// <summary>
        /// Hover state shared by OnEnter and OnExit.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Filled in Create. Index 1 is the hover sprite and index 0 the pressed sprite.
        /// </summary>
        private System.Collections.Generic.List<Sprite> spList = new System.Collections.Generic.List<Sprite>();

        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // If this returns null, Create logs a warning and returns null.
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
                    // Greys out the label and shortcut by wrapping them in a color tag, and shows
                    // the _dis icon.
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
            // Only events on beg or its descendants highlight the item.
            if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
            {
                if (_isSelected)
                {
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
            // The event target is not checked here, so any exit clears an existing highlight.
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
            // The pressed sprite is shown only when the press lands inside the item.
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

                // Precondition: the selection resolved from the Autofac container holds at least
                // one item, and the first item's Root carries a FocusItemText component.
                var listItems = Autofac.DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().GetSelectedItems();
                var focusText = listItems[0].Root.GetComponent<FocusItemText>();
                // The menu close call is made before PasteForContextMenu runs.
                UIManager.Instance.Close<DlgContextMenu>();
                focusText.PasteForContextMenu();
            }
        }
    }
}
