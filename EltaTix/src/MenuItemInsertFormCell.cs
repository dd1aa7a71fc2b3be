/*
 * Builds the "insert" context-menu entry for a form cell, which opens a submenu of four insert
 * actions while the pointer rests on it. Create loads the entry prefab from the asset bundle,
 * caches its Name, Icon and BG parts, and picks the normal or disabled icon from isActive. OnEnter
 * and OnExit share _isSelected and container. The first hover builds a
 * MenuInsertFormCellContainercs with the left-column, right-column, up-row and down-row items.
 * Leaving tears it down only when no UI object under the pointer belongs to this entry.
 */
using PriviZo.InputEvent;
using SylaTec;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    internal class MenuItemInsertFormCell : MenuItem
    {
        private GameObject _obj;
        private UnityEngine.UI.Text _name;
        private UnityEngine.UI.Image _bg;
        private UnityEngine.UI.Image _icon;
        /// <summary>
        /// Submenu built on hover; it is set while _isSelected is true and destroyed when OnExit
        /// clears the selection.
        /// </summary>
        private MenuInsertFormCellContainercs container;
        /// <summary>
        /// Guards OnEnter so that repeated enter events build only one submenu.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Background sprites filled in Create; index 1 is the hover background, so the list must
        /// hold at least two entries before OnEnter runs.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();

        /// <summary>
        /// Returns the loaded entry object, or null after logging an error when the bundle asset
        /// cannot be loaded.
        /// </summary>
        public override GameObject Create()
        {
            //鼠标点击
            OnMouseClick();
            //鼠标悬浮
            OnMouseEnter();
            //鼠标离开
            OnmouseExit();

            _obj = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithChildMenu");
            if (_obj != null)
            {
                _name = _obj.transform.Find("Container/Name").GetComponent<UnityEngine.UI.Text>();
                if (_name != null)
                {
                    _name.text = "插入";
                }

                _icon = _obj.transform.Find("Container/Icon").GetComponent<UnityEngine.UI.Image>();
                if (_icon == null)
                {
                    UnityEngine.Debug.LogError("##  Cs:MenuItemReplaceResTo ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                _bg = _obj.transform.Find("BG").GetComponent<UnityEngine.UI.Image>();
                if (_bg == null)
                {
                    UnityEngine.Debug.LogError("##  Cs:MenuItemReplaceResTo ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }

                //加载 按下，离开时的背景图片
                spList = LoadABResourceForPrefabsBGSprite();

                // Inactive entries get the _dis icon and a colour-tagged label, so a label T
                // becomes <color=#BEBEBEFF>T</color>; active entries get the _nor icon.
                if (!isActive)
                {
                    if (_name != null)
                    {
                        _icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_FormInsertCell_dis");
                        _name.text = string.Format("<color=#BEBEBEFF>{0}</color>", _name.text);
                    }

                }
                else
                {
                    _icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_FormInsertCell_nor");
                }

                // Shows the child-menu arrow, if the prefab has one, to mark that this entry opens
                // a submenu.
                _obj.transform.Find("Container/ChildMenuIcon")?.gameObject.SetActive(true);
            }
            else if (_obj == null)
            {
                UnityEngine.Debug.LogError("##  Cs:MenuItemReplaceResTo ,func:Create() ,error: obj为null  ##");
            }

            return _obj;
        }

        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Transform.IsChildOf is also true for _obj itself, so hovering the entry or any
                // of its children counts.
                if (eventInfo.objTarget != null && eventInfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    if (!_isSelected)
                    {
                        _isSelected = true;
                        _bg.sprite = spList[1];

                        container = new MenuInsertFormCellContainercs();
                        container.Create();

                        List<MenuElement> listElement = new List<MenuElement>();

                        listElement.Add(new MenuItemInsertFormLeftColumn());
                        listElement.Add(new MenuItemInsertFormRightColumn());
                        listElement.Add(new MenuItemInsertFormUpRow());
                        listElement.Add(new MenuItemInsertFormDownRow());

                        // The container is created first, then anchored at this entry, and only
                        // then does CreateMenu build the four items in list order.
                        container.SetPosition(_obj.transform);
                        container.CreateMenu(listElement);
                    }
                }
            }
        }

        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    // An exit event alone does not close the submenu. The UI objects under the
                    // pointer are checked, and if any is this entry or one of its children, the
                    // selection is kept.
                    bool isPointerOverEntry = false;
                    List<RaycastResult> results = Tools.GetPointerOverUIObject();
                    for (int i = 0; i < results.Count; i++)
                    {
                        if (results[i].gameObject.transform.IsChildOf(_obj.transform))
                        {
                            isPointerOverEntry = true;
                        }
                    }
                    // Only when nothing under the pointer belongs to this entry is the hover
                    // background cleared and the submenu destroyed; a later OnEnter builds a fresh
                    // container.
                    if (!isPointerOverEntry)
                    {
                        _bg.sprite = null;
                        _isSelected = false;
                        container.Destory();
                    }
                }
            }
        }
    }
}
