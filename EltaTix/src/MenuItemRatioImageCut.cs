/*
 * Builds the "by proportion" entry of the picture context menu, which opens a second-level menu of
 * fixed-ratio crop entries on hover. Create loads the prefab, sets the label and icons, and turns
 * on the arrow icon. OnEnter highlights the entry and builds a MenuContainerImageCutSecondRank
 * beside it holding the original, 1:1, 4:3 and 16:9 entries. OnExit removes the highlight and
 * destroys that submenu once no UI object under the pointer belongs to this entry, with the
 * container field linking the two handlers. Clicking does nothing here; the crop actions live in
 * the submenu entries.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;
using PriviZo.ItemCut;
using EasyTouchNamespace;
using PriviZo.InputEvent;
using SylaTec;


namespace EltaTix
{
    /// <summary>
    /// 按比例裁剪model
    /// </summary>
    class MenuItemRatioImageCut : MenuItem
    {
        /// <summary>
        /// Prefab root; the handlers compare event targets and pointer hits against its transform.
        /// </summary>
        private GameObject obj = null;
        private UnityEngine.UI.Text Name = null;
        private UnityEngine.UI.Text ShortCutKey = null;
        /// <summary>
        /// Arrow icon that marks this entry as opening a submenu.
        /// </summary>
        private UnityEngine.UI.Image ExtendIcon = null;
        private UnityEngine.UI.Image BG = null;
        private UnityEngine.UI.Image Icon = null;
        /// <summary>
        /// True while the entry is highlighted and its submenu is open; OnEnter sets it and OnExit
        /// clears it together with destroying the submenu.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Holds the open submenu so that OnExit can destroy it; it stays null until the first
        /// highlight.
        /// </summary>
        private MenuContainer container;
        /// <summary>
        /// Background sprites: index 0 is the pressed look and index 1 the hover look.
        /// </summary>
        private System.Collections.Generic.List<UnityEngine.Sprite> spList = new System.Collections.Generic.List<UnityEngine.Sprite>();

        /// <summary>
        /// 创建菜单项
        /// </summary>
        public override GameObject Create()
        {
            // The handlers are subscribed before loading, so they exist even if the prefab fails
            // to load.
            this.OnMouseClick();
            this.OnMouseEnter();
            this.OnmouseExit();
            this.OnMouseDown();
            // Same child-menu prefab as the ratio entries shown in the submenu.
            obj = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabImageCutWithChildMenu");
            if (obj != null)
            {
                Name = obj.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    //使用语言
                    Name.text = MultiLanguageDef.CutImageTitle_CutByProportion;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatioImageCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }
                ShortCutKey = obj.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // No shortcut, so the label is emptied.
                    ShortCutKey.text = "";//无快捷键
                }
                else if (ShortCutKey == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatioImageCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }
                Icon = obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatioImageCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = obj.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatioImageCut ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                // Of the shown entries, only this one looks up ExtendIcon; the others leave it as
                // the prefab has it.
                ExtendIcon = obj.transform.Find("Container/ExtendIcon").GetComponent<Image>();
                if (ExtendIcon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatioImageCut ,func:Create() ,error:获取背景 obj中的ExtendIcon为null  ##");
                }
                else
                {
                    // The arrow icon is hidden in the prefab by default, so this entry turns it on
                    // to show that it has a submenu.
                    if (!ExtendIcon.gameObject.activeSelf)
                    {
                        ExtendIcon.gameObject.SetActive(true);
                    }
                    // The arrow always uses the "_nor" sprite, even on a greyed entry.
                    ExtendIcon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ExtendIcon_nor");
                }

                // Loaded before the handlers can fire, since they index into it.
                spList = LoadABResourceForPrefabsBGSprite();

                // A greyed entry gets the "_dis" icon and grey rich-text labels, and because every
                // handler checks isActive it never opens its submenu.
                if (!isActive)
                {
                    // Icon and ShortCutKey are used in this branch as well, so it needs them in
                    // the prefab too.
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_RatioImageCut_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else if (isActive)
                {
                    // Enabled entries show the "_nor" icon.
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_RatioImageCut_nor");
                }
            }
            else if (obj == null)
            {
                LogHelper.Log("##  Cs:MenuItemRatioImageCut ,func:Create() ,error: obj为null  ##");
            }
            // Returns the prefab root, or null when loading failed.
            return obj;
        }

        /// <summary>
        /// 鼠标经过响应函数
        /// </summary>
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            // A greyed entry never highlights or opens a submenu.
            if (isActive)
            {
                // Reacts only when the pointer enters this entry or one of its children.
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // A repeated enter only runs the exit check and returns, so a second submenu
                    // is never built on top of the first.
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                        return;
                    }
                    _isSelected = true;
                    // Hover background, index 1 of the sprite list.
                    BG.sprite = spList[1];
                    // A new submenu is built on each fresh highlight, and the exit handler
                    // destroys it.
                    container = new MenuContainerImageCutSecondRank();
                    // Create runs first; SetPosition then places the container against this entry
                    // and CreateMenu fills it from the list.
                    container.Create();
                    // Fresh entry objects are made each time the submenu opens, so no highlight
                    // state carries over from the previous opening.
                    System.Collections.Generic.List<MenuElement> menuElementList = new System.Collections.Generic.List<MenuElement>();
                    menuElementList.Add(new MenuItemRatioOriImageCut());
                    menuElementList.Add(new MenuItemRatio1_1ImageCut());
                    menuElementList.Add(new MenuItemRatio4_3ImageCut());
                    // The entries are listed in display order: original, 1:1, 4:3, 16:9.
                    menuElementList.Add(new MenuItemRatio16_9ImageCut());
                    (container as MenuContainerImageCutSecondRank).SetPosition(obj.transform);
                    (container as MenuContainerImageCutSecondRank).CreateMenu(menuElementList);


                }
            }
        }

        /// <summary>
        /// 鼠标离开响应函数
        /// </summary>
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            // A greyed entry never opened a submenu, so there is nothing to remove.
            if (isActive)
            {
                if (_isSelected)
                {
                    // Repeats the check above and is always true at this point.
                    if (_isSelected)
                    {
                        // Set when any UI object under the pointer lies inside this entry.
                        bool isPointerOverEntry = false;
                        // UI objects under the pointer right now; every hit is checked, so their
                        // order does not matter.
                        System.Collections.Generic.List<RaycastResult> uiObjects = Tools.GetPointerOverUIObject();
                        // Keeps the submenu open while the pointer is still over any part of this
                        // entry.
                        for (int i = 0; i < uiObjects.Count; i++)
                        {
                            // IsChildOf is also true for the entry root itself, not only for its
                            // descendants.
                            if (uiObjects[i].gameObject.transform.IsChildOf(obj.transform))
                            {
                                isPointerOverEntry = true;
                            }
                        }
                        // For example, moving from the label onto the icon still hits a child of
                        // obj, so the highlight and submenu stay; moving off the entry leaves no
                        // such hit, and both are removed.
                        if (!isPointerOverEntry)
                        {
                            BG.sprite = null;
                            // Cleared before the submenu is destroyed, so the next enter builds a
                            // new one.
                            _isSelected = false;
                            (container as MenuContainerImageCutSecondRank).Destory();
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 鼠标按下响应函数
        /// </summary>
        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            // Greyed entries show no pressed look.
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // Pressed background; this entry runs no action on click.
                    BG.sprite = spList[0];
                }
            }
        }

        /// <summary>
        /// 鼠标点击响应函数
        /// </summary>
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
        }
    }
}
