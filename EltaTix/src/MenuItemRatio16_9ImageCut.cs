/*
 * Provides the 16:9 crop entry of the image context menu. Create loads the prefab variant that has
 * a child-menu slot from the same asset bundle. It fills in the localized label, empties the
 * shortcut text, caches Icon, BG and the background sprites, and greys the text when isActive is
 * false. The mouse handlers switch BG between hover, pressed and no sprite, while _isSelected
 * tracks hover. OnClick applies an aspect-ratio crop locked to 16:9 with a rectangular shape to
 * each selected image, then closes the context menu.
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
using Autofac;


namespace EltaTix
{
    /// <summary>
    /// 16:9图片裁剪菜单项Model
    /// </summary>
    class MenuItemRatio16_9ImageCut : MenuItem
    {
        /// <summary>
        /// Prefab root. The handlers compare event targets against it, so they rely on Create
        /// having set it.
        /// </summary>
        private GameObject obj = null;
        private UnityEngine.UI.Text Name = null;
        private UnityEngine.UI.Text ShortCutKey = null;
        private UnityEngine.UI.Image BG = null;
        private UnityEngine.UI.Image Icon = null;
        /// <summary>
        /// Set by OnEnter and cleared by OnExit; it decides whether a new enter first runs the exit
        /// path.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Index 1 is the hover background and index 0 the pressed one. With fewer than two
        /// sprites, the handlers would throw when indexing.
        /// </summary>
        private System.Collections.Generic.List<Sprite> spList = new System.Collections.Generic.List<Sprite>();

        /// <summary>
        /// 创建菜单项
        /// </summary>
        public override GameObject Create()
        {
            this.OnMouseClick();
            this.OnMouseEnter();
            this.OnmouseExit();
            this.OnMouseDown();
            // On load failure obj stays null, no children or sprites are set up, and the null is
            // returned after logging.
            obj = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabImageCutWithChildMenu");
            if (obj != null)
            {
                Name = obj.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    //使用语言
                    Name.text = MultiLanguageDef.CutImageTitle_CutSize16_9;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio16_9ImageCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }
                ShortCutKey = obj.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "";//依现目前所 第一阶段版本此功能无快捷键
                }
                else if (ShortCutKey == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio16_9ImageCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }
                Icon = obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio16_9ImageCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = obj.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio16_9ImageCut ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }

                spList = LoadABResourceForPrefabsBGSprite();

                // When inactive, the label and shortcut are wrapped in a grey rich-text color tag.
                // The Name check guards the whole block.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Ratio16-9ImageCut_nor");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else if (isActive)
                {
                    // Active entries get only the icon; their text stays plain.
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Ratio16-9ImageCut_nor");
                }
            }
            else if (obj == null)
            {
                LogHelper.Log("##  Cs:MenuItemRatio16_9ImageCut ,func:Create() ,error: obj为null  ##");
            }
            return obj;
        }

        /// <summary>
        /// 鼠标经过相应函数
        /// </summary>
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // IsChildOf also matches obj itself, so the whole entry area reacts.
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // On a repeat enter, OnExit runs first and here always clears the state. The
                    // lines after it then restore the flag and the hover sprite, so the net effect
                    // is a refreshed highlight.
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
        /// 鼠标离开相应函数
        /// </summary>
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // There is no pointer check here, so any exit clears both the background and the
                // hover flag, even when the pointer only moved between children of the entry.
                if (_isSelected)
                {
                    BG.sprite = null;
                    _isSelected = false;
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
                    // Pressed background; it stays until OnClick or OnExit changes it.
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
                //如果选择的是16-9的裁剪模式
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    BG.sprite = spList[0];
                    // A null list means there is no image selection, so nothing is cut, but the
                    // menu still closes below.
                    List<ItemImageComp> select = ImageCutEditController.GetSelectItemList();
                    //是图片
                    if (select != null)
                    {
                        foreach (var item in select)
                        {
                            // A fresh resolve from the Autofac container for each selected item.
                            ImageCutEditController ImageEditController = DependencyInjection.Container.Resolve< ImageCutEditController>();
                            // AspectRatio mode with Size_16_9 locks the crop box to a 16:9 ratio.
                            // On success SetShapeItemInfo updates that item; on failure the item
                            // is skipped.
                            if (ImageEditController.ImageCutFunc(item, ImageCutMode.AspectRatio, CutProportionType.Size_16_9, CutShapeBasicType.rectangular))
                            {
                                ImageEditController.SetShapeItemInfo(item,true, true);
                            }
                        }
                    }
                    // Closes the whole context menu, including this entry, after the click is
                    // handled.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
