/*
 * Builds the context-menu entry that opens a submenu of replacement targets for the selected item.
 * Create loads the with-child-menu prefab into _obj, sets the label, caches the icon and
 * background and chooses the icon by isActive. Entering highlights the item and builds a
 * MenuContainerResReplacer positioned at _obj, filled according to the type of the first selected
 * item. Leaving keeps the submenu while the pointer is still over _obj or any of its descendants;
 * otherwise it clears the highlight and destroys the container. The handlers share _obj, _bg,
 * spList, _isSelected and container.
 */
using System.Collections.Generic;
using System.IO;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.MediaComponent;
using SylaTec;
using _3DPPT_IMAGE;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    class MenuItemReplaceResTo : MenuItem
    {
        //右键菜单物体
        private GameObject _obj;
        //菜单的名字
        private Text _name;
        //背景颜色
        private Image _bg;
        //icon
        private Image _icon;

        //是否被选中
        private bool _isSelected = false;
        //sprite列表
        private List<Sprite> spList = new List<Sprite>();

        /// <summary>
        /// The submenu is created in OnEnter and destroyed in OnExit; it is null until the first
        /// successful enter.
        /// </summary>
        private MenuContainer container;

        /// <summary>
        /// Returns _obj, or null when the prefab cannot be loaded, after logging. This prefab's
        /// shortcut label is not looked up.
        /// </summary>
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();

            _obj = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithChildMenu");
            if (_obj != null)
            {
                //名字
                this._name = _obj.transform.Find("Container/Name").GetComponent<Text>();
                if (_name != null)
                {
                    this._name.text = "替换为";
                }
                else
                {
                    Debug.LogError("##  Cs:MenuItemReplaceResTo ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }


                //前面背景
                this._icon = _obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (_icon == null)
                {
                    Debug.LogError("##  Cs:MenuItemReplaceResTo ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                //背景
                this._bg = _obj.transform.Find("BG").GetComponent<Image>();
                if (_bg == null)
                {
                    Debug.LogError("##  Cs:MenuItemReplaceResTo ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                // Index 1 of this list is used as the hover background.
                spList = LoadABResourceForPrefabsBGSprite();

                // Inactive: disabled icon and grey name; for example, 替换为 becomes
                // <color=#BEBEBEFF>替换为</color>. Active items only get the normal icon.
                if (!isActive)
                {
                    if (_name != null)
                    {
                        this._icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ResReplacerTo_dis");
                        this._name.text = string.Format("<color=#BEBEBEFF>{0}</color>", _name.text);
                    }
                }
                else
                {
                    this._icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ResReplacerTo_nor");
                }
            }
            else if (_obj == null)
            {
                Debug.LogError("##  Cs:MenuItemReplaceResTo ,func:Create() ,error: obj为null  ##");
            }
            return _obj;
        }

        /// <summary>
        /// 鼠标划过时触发
        /// </summary>
        /// <param name="eventInfo"></param>
        protected override void OnEnter(PriviZo.InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            //功能是否激活
            if (isActive)
            {
                //如果是所在子物体
                if (eventInfo.objTarget != null && eventInfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    //当前被选中直接返回
                    if (_isSelected)
                    {
                        // Unlike the plain items, an already selected entry returns here, so the
                        // open submenu is not built a second time.
                        return;
                    }
                    _isSelected = true;
                    //突出背景
                    this._bg.sprite = spList[1];

                    //创建二级菜单
                    container = new MenuContainerResReplacer();
                    // A new container is made on each successful enter; OnExit destroys it once
                    // the pointer is no longer over _obj.
                    container.Create();
                    //创建菜单管理器
                    List<MenuElement> menuObj = new List<MenuElement>();
                    // Only the first selected item decides the choices. An ItemImageComp offers
                    // MenuItemReplaceToVideo, and an ItemVideo offers MenuItemReplaceToImage. Any
                    // other type, or a null or empty selection, leaves menuObj empty, and the
                    // container is still positioned and given that empty list.
                    List<BaseInstance> selectedItemList = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                    if (selectedItemList != null && selectedItemList.Count > 0)
                    {
                        BaseInstance selectedItem = selectedItemList[0];
                        //图片可替换为视频
                        if (selectedItem is ItemImageComp)
                        {
                            menuObj.Add(new MenuItemReplaceToVideo());
                        }
                        //视频可替换为图片
                        else if (selectedItem is ItemVideo)
                        {
                            menuObj.Add(new MenuItemReplaceToImage());
                        }
                    }
                    //菜单盛放层
                    (container as MenuContainerResReplacer).SetPosition(_obj.transform);
                    (container as MenuContainerResReplacer).CreateMenu(menuObj);
                }
            }
        }
        /// <summary>
        /// 鼠标移出时触发
        /// </summary>
        /// <param name="eventInfo"></param>
        protected override void OnExit(PriviZo.InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            //功能是否激活
            if (isActive)
            {
                //如果被激活了，并未选中状态 
                if (_isSelected)
                {
                    // Transform.IsChildOf is also true for _obj itself, so a pointer over the item
                    // or over anything parented under it keeps both the selection and the submenu.
                    bool isPointOverUIObj = false;
                    //是否鼠标移向二级菜单栏
                    List<RaycastResult> results = Tools.GetPointerOverUIObject();
                    for (int i = 0; i < results.Count; i++)
                    {
                        if (results[i].gameObject.transform.IsChildOf(_obj.transform))
                        {
                            isPointOverUIObj = true;
                        }
                    }

                    // Only when no UI hit under the pointer belongs to _obj is the highlight
                    // removed and the container destroyed. The field keeps its reference
                    // afterwards, and the next enter replaces it.
                    if (!isPointOverUIObj)
                    {
                        _isSelected = false;
                        //还原背景装备
                        this._bg.sprite = null;

                        (container as MenuContainerResReplacer).Destory();
                    }
                }
            }
        }
    }
}
