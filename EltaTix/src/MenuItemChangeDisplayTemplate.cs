/*
 * Provides a context-menu entry that opens the display-template dialog. Create registers the mouse
 * handlers and loads the item prefab from an asset bundle. It then looks up the name, shortcut,
 * icon and background, and picks an enabled icon or a greyed disabled look according to isActive.
 * Hover and press swap the background between two sprites from spList, and exit clears it. A click
 * inside the item closes the context menu and opens DlgDisplayTemplate with the page list given to
 * the constructor. Every handler does nothing when isActive is false.
 */
using PriviZo;
using PriviZo.InputEvent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace EltaTix
{
    class MenuItemChangeDisplayTemplate : MenuItem
    {
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;
        private bool _isSelected = false;
        private List<Sprite> spList = new List<Sprite>();

        System.Collections.Generic.List<PriviZo.PPTPage.PageInstance> pageList = new System.Collections.Generic.List<PriviZo.PPTPage.PageInstance>();
        /// <summary>
        /// These pages reach the dialog on click; this constructor leaves isActive at its base
        /// value.
        /// </summary>
        public MenuItemChangeDisplayTemplate(System.Collections.Generic.List<PriviZo.PPTPage.PageInstance> pagelist)
        {
            this.pageList = pagelist;
        }

        /// <summary>
        /// This constructor keeps pageList as the empty list from the field initializer, so a click
        /// would hand the dialog no pages.
        /// </summary>
        public MenuItemChangeDisplayTemplate(bool isactive)
        {
            this.isActive = isactive;
        }

        public override GameObject Create()
        {
            // These run before the prefab is loaded; the handlers they enable later rely on beg,
            // BG and spList being set below.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            // beg holds the created item and is what Create returns, null when loading failed.
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");

            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = "修改展示模板";
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.ContextMenu);
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = string.Empty;
                }
                else if (ShortCutKey == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.ContextMenu);
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.ContextMenu);
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.ContextMenu);
                }

                // Index 0 is used as the pressed background and index 1 as the hover background by
                // OnDown and OnEnter.
                spList = LoadABResourceForPrefabsBGSprite();

                // In the disabled state the icon is the "_dis" sprite and the texts are greyed;
                // the Name check guards both text edits.
                if (!this.isActive)
                {
                    if (Name != null)
                    {
                        this.Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItem_ChangeDisplayTemplate_dis");
                        // For example, the label becomes "<color=#BEBEBEFF>修改展示模板</color>", and
                        // the empty shortcut becomes an empty color tag.
                        this.Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        this.ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    this.Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItem_ChangeDisplayTemplate_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemCopy ,func:Create() ,error: obj为null  ##", LogHelper.LogType.ContextMenu);
            }

            return beg;
        }

        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (this.isActive)
            {
                // IsChildOf also returns true for beg itself, so pointing at the item's root
                // counts as inside.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // Entering again while already selected first runs OnExit, which clears the
                    // state before it is set again.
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
            if (this.isActive)
            {
                if (_isSelected)
                {
                    // A null sprite leaves the item with no background highlight.
                    BG.sprite = null;
                    _isSelected = false;
                }
            }
        }

        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (this.isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                }
            }
        }

        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (this.isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // The context menu is closed before the dialog opens.
                    UIManager.Instance.Close<DlgContextMenu>();

                    var dlg = UIManager.Instance.Open<DlgDisplayTemplate>();
                    // The dialog receives the same list instance this item was built with.
                    dlg.CurrentPages = this.pageList;
                }
            }
        }
    }
}
