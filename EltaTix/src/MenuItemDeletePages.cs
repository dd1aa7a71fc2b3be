/*
 * Builds a context-menu entry that deletes a list of slide pages from the current file and records
 * the deletion for undo first. Create loads the shared item prefab from an asset bundle, sets its
 * localized label, and picks an enabled or disabled icon based on isActive. The mouse handlers
 * then swap the background sprite between hover (spList[1]), pressed (spList[0]) and none, with
 * _isSelected tracking hover. Every handler returns at once when isActive is false. Each target
 * test compares against beg, so Create must have returned a non-null object before events arrive.
 */
using System.Collections.Generic;
using System.IO;
using PriviZo.Clipboard;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTPage;
using UnityEngine;
using UnityEngine.UI;
using GalroRo;
using MultiLanguage;
using PriviZo.InputEvent;
using PriviZo.Statistic;
namespace EltaTix
{
    class MenuItemDeletePages : MenuItem
    {
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        /// <summary>
        /// True after OnEnter has highlighted the item; OnExit checks it so the highlight is
        /// cleared only once.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Background sprites from LoadABResourceForPrefabsBGSprite: index 0 is shown on press and
        /// click, index 1 on hover, so the list needs at least two entries.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();
	    private List<PageInstance> listPages = new List<PageInstance>();

        /// <summary>
        /// Stores the caller's list itself, so changes made to it after construction are what
        /// OnClick deletes.
        /// </summary>
        public MenuItemDeletePages(List<PageInstance> listpages)
        {
            listPages = listpages;
        }
        /// <summary>
        /// Sets only isActive, so listPages keeps its empty initial list. OnClick then fails the
        /// Count &gt; 0 test and deletes nothing, but it still closes the menu and logs the
        /// statistic.
        /// </summary>
        public MenuItemDeletePages(bool isactive)
        {
            isActive = isactive;
        }
        public override GameObject Create()
        {
            // These four MenuItem calls run on every Create, before beg is assigned.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // beg is the inherited field that every handler tests against. If the bundle or prefab
            // fails to load, beg stays null, a warning is logged and null is returned.
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_DELETE");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.Warning);
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.Warning);
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.Warning);
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.Warning);
                }

                spList = LoadABResourceForPrefabsBGSprite();
                //非正常可选项
                if (!isActive)
                {
                    // For an inactive item, the icon switches to the _dis sprite and both texts
                    // are wrapped in a rich-text color tag. A localized label Delete becomes
                    // <color=#BEBEBEFF>Delete</color>, and the empty shortcut becomes an empty tag
                    // pair.
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteItem_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteItem_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error: obj为null  ##", LogHelper.LogType.Warning);
            }
            return beg;
        }

        override protected void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (!isActive)
                return;
            // Unity's IsChildOf is also true when the target is beg itself, so the item root or
            // any of its descendants counts as a hit.
            if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
            {
                // Entering again while already selected runs OnExit first, which clears the sprite
                // and the flag before hover is set again.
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

                // Deletion needs an open file and a non-empty page list. Otherwise the click only
                // closes the menu and logs the statistic.
                if (FileManager.Instance.CurrentFile != null && listPages != null && listPages.Count > 0)
			    {
					// 操作记录
					List<PriviZo.UndoRedo.UndoRedoOperation> listUndoRedo = new List<PriviZo.UndoRedo.UndoRedoOperation>();
					// The undo entry is wrapped in a multi-operation and registered before
					// RemovePage runs, so it is built while the pages still belong to the file.
					UndoRedoOperations.UndoRedoPageDelete operationPageDel = new UndoRedoOperations.UndoRedoPageDelete(GalroRo.FileManager.Instance.CurrentFile, listPages);
					listUndoRedo.Add(operationPageDel);
					UndoRedoOperations.UndoRedoMultiOperations opOperation = new UndoRedoOperations.UndoRedoMultiOperations(listUndoRedo);
					PriviZo.UndoRedo.UndoRedoManager.Instance.AddOperation(opOperation);

					// 对象处理
					GalroRo.FileManager.Instance.RemovePage(GalroRo.FileManager.Instance.CurrentFile, listPages);
                }
                // Closing the menu and logging the statistic happen on every click inside the
                // item, whether or not any pages were removed.
                UIManager.Instance.Close<DlgContextMenu>();
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_DeleteSlide]);
            }
        }

    }
}
