/*
 * Builds the Cut entry for a given list of pages. Clicking it passes that list to the clipboard
 * singleton's page cut, closes the context menu and sends a statistics event. One constructor
 * supplies the page list and the other supplies the active flag. Create loads the shared prefab
 * from the StreamingAssets bundle, fills the label, Ctrl+X hint and icon, and caches the parts and
 * background sprites that the mouse handlers swap later.
 */
using System.Collections.Generic;
using System.IO;
using MultiLanguage;
using PriviZo.InputEvent;
using PriviZo.PPTPage;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.Statistic;
namespace EltaTix
{
    class MenuItemCutPages : MenuItem
    {
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;
        private bool _isSelected = false;
        List<Sprite> spList = new List<Sprite>();
        /// <summary>
        /// Starts as an empty list, so an instance built with the bool constructor cuts an empty
        /// page list when clicked.
        /// </summary>
        List<PageInstance> pageList = new List<PageInstance>();
        /// <summary>
        /// Keeps the caller's list reference rather than a copy, so later changes the caller makes
        /// to that list are what OnClick cuts; isActive keeps the base class default.
        /// </summary>
        public MenuItemCutPages(List<PageInstance> pagelist)
        {
            pageList = pagelist;
        }
        /// <summary>
        /// Sets only the active flag; pageList stays the empty list from its initializer.
        /// </summary>
        public MenuItemCutPages(bool isactive)
        {
            this.isActive = isactive;
        }
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab")
                                , "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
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
                //换面板背景
                spList = LoadABResourceForPrefabsBGSprite();

                // When false, the disabled icon is loaded and both texts are wrapped in a grey
                // rich-text color tag around their current values.
                if (!isActive)  //如果不能操作当前选中的控件
                {
                    if (Name != null)
                    {

                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Cut_dis");


                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);

                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Cut_nor");
                }

            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error: obj为null  ##");
            }
            return beg;
        }
        /// <summary>
        /// IsChildOf also counts beg itself. A repeated enter while selected runs OnExit first, so
        /// the item ends selected with the sprite at index 1.
        /// </summary>
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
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

        }

        /// <summary>
        /// Any exit while selected clears the background, whatever the event target.
        /// </summary>
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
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
        /// Sets the pressed sprite; it stays until an exit while selected or a new enter replaces
        /// it.
        /// </summary>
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
        /// <summary>
        /// Cuts exactly the list held in pageList, closes the menu, then looks up the slide-cut
        /// event in the shared statistic table and sends it. This runs only for a click inside the
        /// item while active.
        /// </summary>
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    ClipboardCopy.Instance.CutPages(pageList);
                    UIManager.Instance.Close<DlgContextMenu>();

                    //pages剪切埋点
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_CutSlide]);

                }
            }
        }
    }
}
