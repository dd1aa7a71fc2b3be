/*
 * Supplies the square (1:1) crop entry for the image context menu. Create loads the child-menu
 * prefab variant from the context-menu asset bundle, sets the localized label, clears the shortcut
 * text, and caches Icon, BG and the background sprites. It then chooses the disabled or normal
 * icon from isActive, greying the text in the disabled case. Enter, exit and down events switch BG
 * between hover, none and pressed, with _isSelected holding the hover state. A click crops every
 * selected image to a 1:1 rectangular box and then closes the context menu.
 */
using UnityEngine;
using CutShapeBasicType = PriviZo.ShapeComponent.ShapeBasicType;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;
using PriviZo.ItemCut;
using EasyTouchNamespace;
using PriviZo.InputEvent;
using _3DPPT_IMAGE;
using Autofac;



namespace EltaTix
{
    /// <summary>
    /// 1:1图片裁剪菜单项Model
    /// </summary>
    class MenuItemRatio1_1ImageCut : MenuItem
    {
        /// <summary>
        /// Set only by Create. Every event handler checks targets against its transform, so events
        /// must not arrive before a successful Create.
        /// </summary>
        private GameObject obj = null;
        private UnityEngine.UI.Text Name = null;
        private UnityEngine.UI.Text ShortCutKey = null;
        private UnityEngine.UI.Image BG = null;
        private UnityEngine.UI.Image Icon = null;
        /// <summary>
        /// Hover flag shared by OnEnter and OnExit.
        /// </summary>
        private bool _isSelected = false;

        /// <summary>
        /// Background sprites used by position: 1 for hover, 0 for pressed and clicked, so at least
        /// two are required.
        /// </summary>
        private System.Collections.Generic.List<UnityEngine.Sprite> spList = new System.Collections.Generic.List<UnityEngine.Sprite>();

        /// <summary>
        /// 创建菜单项
        /// </summary>
        public override GameObject Create()
        {
            this.OnMouseClick();
            this.OnMouseEnter();
            this.OnmouseExit();
            this.OnMouseDown();
            // A null result skips all child lookups and styling; the closing else logs it, and the
            // null is returned.
            obj = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabImageCutWithChildMenu");
            if (obj != null)
            {
                Name = obj.transform.Find("Container/Name").GetComponent<Text>();
                //使用语言
                if (Name != null)
                {
                    Name.text = MultiLanguageDef.CutImageTitle_CutSize1_1;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio1_1ImageCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }
                ShortCutKey = obj.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "";//依现目前所 第一阶段版本此功能无快捷键
                }
                else if (ShortCutKey == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio1_1ImageCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }
                Icon = obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio1_1ImageCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = obj.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio1_1ImageCut ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                spList = LoadABResourceForPrefabsBGSprite();
                // Disabled entries show the _dis icon and wrap both texts in a grey color tag. For
                // example, a shortcut text of "" becomes "<color=#BEBEBEFF></color>" and still
                // shows nothing.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Ratio1-1ImageCut_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else if (isActive)
                {
                    // Enabled entries load the _nor icon and leave the text untouched.
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Ratio1-1ImageCut_nor");
                }
            }
            else if (obj == null)
            {
                LogHelper.Log("##  Cs:MenuItemRatio1_1ImageCut ,func:Create() ,error: obj为null  ##");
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
                // True when the target is obj or any object under it.
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // If hover is already set, OnExit clears it unconditionally, and the following
                    // lines set it again with the hover sprite, so the highlight is simply
                    // re-applied.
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

                // Clears regardless of where the pointer now is; unlike a raycast check, moving
                // onto another child of the entry also resets the look.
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
                    // Shows the pressed background; OnClick repeats this before cutting.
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
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    BG.sprite = spList[0];
                    // Null when no image is selected, in which case no cut runs and only the close
                    // below takes effect.
                    System.Collections.Generic.List<ItemImageComp> select = ImageCutEditController.GetSelectItemList();
                    if (select != null)
                    {
                        foreach (var item in select)
                        {
                            // Resolved from the Autofac container inside the loop, once per
                            // selected image.
                            ImageCutEditController ImageEditController = DependencyInjection.Container.Resolve<ImageCutEditController>();
                            // AspectRatio mode with Size_1_1 gives a square crop box. Only a
                            // successful cut leads to SetShapeItemInfo for that item; failed items
                            // are passed over and the loop continues.
                            if (ImageEditController.ImageCutFunc(item, ImageCutMode.AspectRatio, CutProportionType.Size_1_1, CutShapeBasicType.rectangular))
                            {
                                ImageEditController.SetShapeItemInfo(item,true, true);
                            }
                        }
                    }
                    // Closes the context menu after every click on this entry, whether or not any
                    // cut succeeded.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
