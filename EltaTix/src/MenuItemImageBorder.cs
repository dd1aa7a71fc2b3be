/*
 * Adds a context-menu entry that, when clicked, switches the main window's menu bar to the format
 * bar and opens its image sub-bar. Create loads the shared item prefab from the bundle, sets the
 * localized label with an empty shortcut, and chooses the _nor or _dis icon based on isActive. The
 * mouse handlers change only the BG sprite: hover shows spList[1], press and click show spList[0],
 * and exit clears it. _isSelected remembers the hover state. All four handlers do nothing while
 * isActive is false.
 */
using System.IO;
using PriviZo.Clipboard;
using PriviZo.DataProvider.BaseData;
using UnityEngine;
using UnityEngine.UI;
using MultiLanguage;
using PriviZo.InputEvent;

namespace EltaTix
{
    class MenuItemImageBorder : MenuItem
    {
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        /// <summary>
        /// Hover flag set by OnEnter and cleared by OnExit.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Replaced in Create. The handlers index entries 0 and 1 directly.
        /// </summary>
        private System.Collections.Generic.List<Sprite> spList = new System.Collections.Generic.List<Sprite>();

        public override GameObject Create()
        {
           
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // The same bundle path serves the prefab and both icons. On failure beg stays null,
            // only a warning is logged, and null is returned.
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_IMAGEBORDER");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemImageBorder ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.Warning);
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemImageBorder ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.Warning);
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemImageBorder ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.Warning);
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemImageBorder ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.Warning);
                }

                // Must be loaded before any handler runs, because they read spList[0] and
                // spList[1].
                spList = LoadABResourceForPrefabsBGSprite();
                //非正常可选项
                if (!isActive)
                {
                    if (Name != null)
                    {
                        // The _dis icon plus color-wrapped texts mark the entry as unavailable,
                        // matching the early returns in every handler.
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ImageBorder_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ImageBorder_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemImageBorder ,func:Create() ,error: obj为null  ##", LogHelper.LogType.Warning);
            }
            return beg;
        }

        override protected void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
			if(!isActive)
				return;
            // Only events whose target is beg or one of its descendants change the highlight.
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
            // OnExit ignores the event target and clears the highlight whenever it is set, which
            // is why OnEnter can call it as a reset.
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
                // The chain stops quietly if DlgMain is not open, or if OnSwitchToMenuBar returns
                // something other than a FormatMenuBar, because the as cast then yields null. The
                // context menu is closed in every case.
                var dlgmain = UIManager.Instance.GetExistDlg<DlgMain>();
                if (dlgmain != null)
                {
                    var formatmenuBar = dlgmain.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                    if (formatmenuBar != null)
                    {
                        formatmenuBar.ShowChildMenuBar<EltaTix.ImageMenuBar>();
                    }
                }
                UIManager.Instance.Close<DlgContextMenu>();
            }
        }
    }
}
