/*
 * Builds the context-menu entry that inserts a blank slide after the current one. Create loads the
 * shared item prefab from an asset bundle, sets the localized name, leaves the shortcut blank and
 * picks the active or disabled icon. It also loads the background sprites used for hover and press
 * feedback. On click, when a file is open, the handler asks the file manager for a blank page at
 * the next index and records the addition with the undo manager. It then closes the context menu
 * and logs a statistic. Every mouse handler is ignored while the item is inactive.
 */
using System.Collections.Generic;
using GalroRo;
using PriviZo;
using InputEvent = PriviZo.InputEvent;
using PriviZo.UndoRedo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    class MenuItemCreateNewPPTPage : MenuItem
    {
        UnityEngine.UI.Text Name = null;
        UnityEngine.UI.Text ShortCutKey = null;
        UnityEngine.UI.Image BG = null;
        UnityEngine.UI.Image Icon = null;
        bool _isSelected = false;
        /// <summary>
        /// Background sprites from the bundle: index 1 for hover, index 0 for mouse down.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();
        /// <summary>
        /// The item is active unless the caller passes false.
        /// </summary>
        public MenuItemCreateNewPPTPage(bool isActive = true)
        {
            this.isActive = isActive;
        }
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // A failed load leaves beg null; Create logs it and returns null.
            beg = LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_NEWPPTPAGE");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:" + this.GetType().Name + " ,func:" + "Create() ,error:修改文本失败 obj中的Name为null  ##");
                }
                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {

                    // This entry has no keyboard shortcut. When inactive, the empty text is still
                    // wrapped in the grey colour tag, so nothing shows.
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:" + this.GetType().Name + " ,func:" + "Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:" + this.GetType().Name + " ,func:" + "Create() ,error:获取背景 obj中的Icon为null  ##");

                }
                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:" + this.GetType().Name + " ,func:" + "Create() ,error:获取背景 obj中的BG为null  ##");
                }
                // Must be filled before the handlers run, since they index spList[0] and spList[1]
                // without checks.
                spList = LoadABResourceForPrefabsBGSprite();
                if (!isActive)
                {
                    if (Name != null)
                    {
                        // 状态为没激活
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_CreateNewPPTPage_dis");
                        // Greys the localized label with a rich-text colour tag to mark the entry
                        // as disabled.
                        Name.text = $"<color=#BEBEBEFF>{Name.text}</color>";
                        ShortCutKey.text = $"<color=#BEBEBEFF>{ShortCutKey.text}</color>";
                    }
                }
                else 
                {
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_CreateNewPPTPage_nor");

                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:" + this.GetType().Name + " ,func:" + "Create() ,error: obj为null  ##");
            }

            return beg;

        }
        protected override void OnEnter(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Ignores targets outside the item's object so each menu row reacts only to its
                // own hover.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // On re-entry OnExit clears the previous highlight first, keeping _isSelected
                    // and the sprite in step.
                    if (_isSelected)
                    {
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
                    // Clearing the sprite removes the highlight; nothing changes unless the item
                    // was selected.
                    BG.sprite =null;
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
                    // Pressed background; the hover state flag is left as it is.
                    BG.sprite = spList[0];
                }
            }
        }

        protected override void OnClick(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // 如果presentationboj有效
                    if (FileManager.Instance.CurrentFile != null)
                    {
                        // Inserts right after the current page: with CurrentPageIndex 2 the blank
                        // page is requested at index 3.
                        var page = FileManager.Instance.CreateBlankPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
                        if (page != null)
                        {
                            // An undo entry is recorded only when a page was actually returned, so
                            // a failed creation leaves undo history untouched.
                            var undoRedo = new UndoRedoOperations.UndoRedoPageAdd(FileManager.Instance.CurrentFile, page);
                            UndoRedoManager.Instance.AddOperation(undoRedo);
                        }
                    }
                   
                    // Closing and counting happen for every accepted click, whether or not a page
                    // was added.
                    UIManager.Instance.Close<DlgContextMenu>();
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_NewSlide]);
                }
            }
        }
    }
}
