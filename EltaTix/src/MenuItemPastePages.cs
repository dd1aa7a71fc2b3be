/*
 * Builds a context-menu entry that pastes slides. Create loads the shared item prefab from an
 * asset bundle, sets the localized label and the Ctrl+V hint, and picks a normal or greyed icon
 * from isActive. The mouse handlers then move the BG image between three looks: the hover sprite,
 * the pressed sprite and no sprite, with _isSelected tracking whether hover is shown. Every
 * handler returns at once when isActive is false, and acts only when the event target lies under
 * beg, so Create must have loaded beg before events arrive. A click runs the clipboard paste,
 * closes the context menu and records a statistic.
 */
using System.IO;
using PriviZo.Clipboard;
using PriviZo.DataProvider.BaseData;
using UnityEngine;
using UnityEngine.UI;
using MultiLanguage;
using PriviZo.InputEvent;
using PriviZo.Statistic;


namespace EltaTix
{
    /// <summary>
    /// Context-menu entry that pastes slides from the clipboard and logs the paste-slide statistic.
    /// </summary>
    class MenuItemPastePages : MenuItem
    {
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        /// <summary>
        /// True only between an OnEnter on this entry and the next OnExit; OnExit clears BG only
        /// while it is set.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Starts empty and is replaced in Create; the handlers read entries 0 and 1.
        /// </summary>
        private System.Collections.Generic.List<Sprite> spList = new System.Collections.Generic.List<Sprite>();

        /// <summary>
        /// Leaves isActive at the base default.
        /// </summary>
        public MenuItemPastePages()
        {
        }
        /// <summary>
        /// Create reads isActive once to choose the greyed or normal look, while every handler
        /// checks it again on each event.
        /// </summary>
        public MenuItemPastePages(bool isactive)
        {
            isActive = isactive;
			
        }
        /// <summary>
        /// Mouse handlers are registered before loading, so they exist even when beg stays null.
        /// </summary>
        public override GameObject Create()
        { 
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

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
                    // The key label is fixed text, not looked up through MultiLanguageManager.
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

                // Index 0 is the pressed background and index 1 is the hover background.
                spList = LoadABResourceForPrefabsBGSprite();
                //非正常可选项
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Paste_dis");
                        // Wrapping the current text keeps the label and only tints it. For
                        // example, a hint of Ctrl+V becomes <color=#BEBEBEFF>Ctrl+V</color>.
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
            // Ignores events whose target is outside this entry's hierarchy.
            if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
            {
                if (_isSelected)
                {
                    // Clears the old highlight before setting hover again.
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
                // The pressed sprite does not change _isSelected. If no enter came first, OnExit
                // leaves this sprite in place until the next OnEnter.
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
                // The paste runs before the menu closes, and the statistic is logged after both.
                ClipboardManager.Instance.InvokePaste();
                UIManager.Instance.Close<DlgContextMenu>();
                // Logged on every accepted click, whatever the paste did, because the result of
                // InvokePaste is not checked.
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_PasteSlide]);
            }
        }
    }
}
