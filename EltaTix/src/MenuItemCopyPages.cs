/*
 * Builds the context-menu entry that copies a list of slide pages. Create loads the shared item
 * prefab from an asset bundle, looks up its name, shortcut, icon and background children, and
 * fills them from the language table and the active or disabled icon. It also loads the background
 * sprites that the mouse handlers swap in. The enter, exit and down handlers change only the
 * background. The click handler puts the pages on the clipboard, closes the context menu and
 * records a usage statistic. Each handler does nothing while the item is inactive or when the
 * event target lies outside the item's own object.
 */
using System.Collections.Generic;
using PriviZo;
using InputEvent = PriviZo.InputEvent;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    class MenuItemCopyPages : MenuItem
    {
        UnityEngine.UI.Text Name = null;
        UnityEngine.UI.Text ShortCutKey = null;
        UnityEngine.UI.Image BG = null;
        UnityEngine.UI.Image Icon = null;

        bool _isSelected = false;

        /// <summary>
        /// Background sprites for the item, filled in Create: index 0 is shown on mouse down, index
        /// 1 on hover.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();
        /// <summary>
        /// Pages handed to the clipboard on click; it stays an empty list when the bool constructor
        /// is used.
        /// </summary>
        List<PageInstance> pageList = new List<PageInstance>();
        /// <summary>
        /// 设置数据并实例化一个模板obj
        /// </summary>
        /// <param name="pagelist"></param>
        public MenuItemCopyPages(List<PageInstance> pagelist)
        {
            // Stores the caller's list reference, not a copy, so anything the caller adds before
            // the click is also copied.
            pageList = pagelist;
        }
        /// <summary>
        /// 设置控制该项是否被激活
        /// </summary>
        /// <param name="isactive"></param>
        public MenuItemCopyPages(bool isactive)
        {
            // Sets only the active flag; pageList keeps its empty default, so a click would copy
            // an empty list.
            isActive = isactive;
        }
        /// <summary>
        /// 返回一个列表项，并对该项的引用通过监听函数进行赋值
        /// </summary>
        /// <returns></returns>
        public override GameObject Create()
        {
            // These base calls run before the prefab is loaded, so they do not depend on beg yet.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // If the bundle or prefab cannot be loaded, beg is null and Create logs and returns
            // null.
            beg = LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_COPY");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }
                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {

                    ShortCutKey.text = "Ctrl+C";
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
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
                // Loaded before any mouse handler can run, because OnEnter and OnDown index this
                // list directly.
                spList = LoadABResourceForPrefabsBGSprite();
                if (!isActive)
                {
                    if (Name != null)
                    {
                        // 状态为没激活
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Copy_dis");
                        // Greys out the already localized label by wrapping it in a rich-text
                        // colour tag, e.g. "Copy" becomes "<color=#BEBEBEFF>Copy</color>".
                        Name.text = $"<color=#BEBEBEFF>{Name.text}</color>";
                        ShortCutKey.text = $"<color=#BEBEBEFF>{ShortCutKey.text}</color>";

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

            return beg;

        }
        protected override void OnEnter(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Only events whose target is the item's object or one of its children count, so
                // hovering a sibling item leaves this one unhighlighted.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // A repeated enter first runs OnExit to reset the flag and background, then
                    // sets the hover state again.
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
                    // Setting the sprite to null removes the highlight; the flag check makes a
                    // second exit a no-op.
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
                    // Mouse down switches to the pressed background, index 0; it does not touch
                    // _isSelected.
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
                    // Copies first, then closes the menu, then counts the action as a slide copy
                    // from the thumbnails bar.
                    ClipboardCopy.Instance.CopyPages(pageList);
                    UIManager.Instance.Close<DlgContextMenu>();
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_CopySlide]);
                }
            }
        }
    }
}
