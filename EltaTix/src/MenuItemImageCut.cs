/*
 * Builds the free-form image crop entry of a context menu and drives its look and action from
 * mouse events. Create loads the item prefab from an asset bundle under streaming assets. It
 * caches the Name, ShortCutKey, Icon and BG children and the background sprite list, then picks a
 * disabled or normal icon by isActive. OnEnter, OnExit and OnDown swap BG between a hover sprite,
 * no sprite and a pressed sprite, with _isSelected tracking hover. OnClick runs a free crop with
 * original proportions and a rectangular shape on each selected image, then closes the context
 * menu.
 */
using UnityEngine;
using CutShapeBasicType = PriviZo.ShapeComponent.ShapeBasicType;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using PriviZo.ItemCut;
using EasyTouchNamespace;
using PriviZo.InputEvent;
using _3DPPT_IMAGE;
using SylaTec;
using Autofac;

namespace EltaTix
{
    /// <summary>
    /// 图片裁剪Model
    /// </summary>
    class MenuItemImageCut : MenuItem
    {
        /// <summary>
        /// Root of the loaded menu-item prefab. Every mouse handler tests the event target against
        /// it, so Create must have set it before events arrive.
        /// </summary>
        private GameObject obj = null;
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;
        /// <summary>
        /// True while the entry shows its hover background. OnEnter sets it, and OnExit clears it
        /// only once the pointer is over no part of obj.
        /// </summary>
        private bool _isSelected = false;
        private MenuContainer container;
        /// <summary>
        /// Background sprites by state: index 1 is used for hover and index 0 for press and click.
        /// The list from LoadABResourceForPrefabsBGSprite therefore needs at least two entries.
        /// </summary>
        private List<Sprite> spList = new List<Sprite>();

        /// <summary>
        /// 创建菜单项
        /// </summary>
        public override GameObject Create()
        {
            this.OnMouseClick();
            this.OnMouseEnter();
            this.OnmouseExit();
            this.OnMouseDown();
            // If the bundle or prefab can't be loaded, obj stays null, the else branch at the end
            // only logs, and the null is returned to the caller.
            obj = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (obj != null)
            {
                Name = obj.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    //使用语言
                    Name.text = MultiLanguageDef.RM_MENUCONST_IMAGECUT;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemImageCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }
                ShortCutKey = obj.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "";//依现目前所 第一阶段版本此功能无快捷键
                }
                else if (ShortCutKey == null)
                {
                    LogHelper.Log("##  Cs:MenuItemImageCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }
                Icon = obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemImageCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }
                BG = obj.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemImageCut ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }

                //背景初始化
                spList = LoadABResourceForPrefabsBGSprite();

                // Inactive entries get the disabled icon, and their label and shortcut text are
                // wrapped in a rich-text color tag so they render greyed. For example, a label "A"
                // becomes "<color=#BEBEBEFF>A</color>". Active entries get the normal icon and
                // keep plain text.
                if (!this.isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ImageCut_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);//依现目前所 第一阶段版本此功能无快捷键
                    }
                }
                else if (isActive)
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ImageCut_nor");
                }
            }
            else if (obj == null)
            {
                LogHelper.Log("##  Cs:MenuItemImageCut ,func:Create() ,error: obj为null  ##");
            }
            return obj;
        }

        /// <summary>
        /// 鼠标经过响应函数
        /// </summary>
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Unity's IsChildOf is also true for obj itself, so a target anywhere on the
                // entry, including its root, counts.
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // A repeat enter while already selected goes to OnExit and then returns. The
                    // highlight is dropped only if the pointer has left the entry, and it is not
                    // re-applied here.
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                        return;
                    }
                    _isSelected = true;
                    BG.sprite = spList[1];
                }
            }
        }

        /// <summary>
        /// 鼠标离开相应函数
        /// </summary>
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    // Raycasts the UI under the pointer. If any hit is obj or one of its children,
                    // the pointer is still on the entry (for instance, moving from the label onto
                    // the icon), so the hover state is kept.
                    bool isPointerOverEntry = false;
                    List<RaycastResult> uiObjects = Tools.GetPointerOverUIObject();
                    for (int i = 0; i < uiObjects.Count; i++)
                    {
                        if (uiObjects[i].gameObject.transform.IsChildOf(obj.transform))
                        {
                            isPointerOverEntry = true;
                        }
                    }
                    if (!isPointerOverEntry)
                    {
                        // A null sprite leaves the background empty, which is the idle look.
                        BG.sprite = null;
                        _isSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// 鼠标按下响应函数
        /// </summary>
        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // Pressed look; OnClick sets the same sprite again before it acts.
                    BG.sprite = spList[0];
                }
            }
        }

        /// <summary>
        /// 鼠标点击响应函数
        /// </summary>
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                //如果选择的是 切换到图片的裁剪模式
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    BG.sprite = spList[0];
                    // Each selected item is cut separately. If the list is null, nothing is cut,
                    // but the menu is still closed below.
                    List<ItemImageComp> select = ImageCutEditController.GetSelectItemList();
                    //是图片
                    if (select != null)
                    {
                        foreach (var item in select)
                        {
                            // The controller is resolved from the Autofac container on every pass
                            // of the loop, not once per click.
                            ImageCutEditController ImageEditController = DependencyInjection.Container.Resolve< ImageCutEditController>();
                            // Uses Free mode with Original_size proportions and a rectangular
                            // shape. SetShapeItemInfo runs only when ImageCutFunc reports success,
                            // so an item that fails is skipped and the loop continues.
                            if (ImageEditController.ImageCutFunc(item, ImageCutMode.Free, CutProportionType.Original_size, CutShapeBasicType.rectangular))
                            {
                                ImageEditController.SetShapeItemInfo(item,true, true);
                            }
                        }
                    }
                    // Runs for every click on the entry, whether or not any image was cut.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }

    }
}
