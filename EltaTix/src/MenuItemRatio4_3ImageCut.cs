/*
 * Builds the 4:3 crop entry of the image-cut submenu and drives its look and action from mouse
 * events. Create registers the four mouse handlers, loads the prefab from the context-menu asset
 * bundle, and fills in the label, the empty shortcut, the icon, the background and the background
 * sprite list. Enter and down swap the background to the hover or pressed sprite, and exit clears
 * it, with _isSelected as the highlight flag the handlers share. A click starts 4:3 rectangular
 * cropping for each selected picture and closes the context menu. Every handler does nothing while
 * isActive is false, and all of them use obj, BG and spList, so Create must have run first.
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
    /// 4:3图片裁剪菜单项Model
    /// </summary>
    class MenuItemRatio4_3ImageCut : MenuItem
    {
        /// <summary>
        /// Root of the loaded prefab; it stays null when loading fails, and every handler tests
        /// event targets against its transform.
        /// </summary>
        private GameObject obj = null;
        private UnityEngine.UI.Text Name = null;
        private UnityEngine.UI.Text ShortCutKey = null;
        private UnityEngine.UI.Image BG = null;
        private UnityEngine.UI.Image Icon = null;
        /// <summary>
        /// Highlight flag shared by OnEnter and OnExit; true from the hover that lit the background
        /// until the exit that clears it.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Background sprites for this entry: index 0 is the pressed look and index 1 the hover
        /// look, so the list Create loads must hold at least two.
        /// </summary>
        private System.Collections.Generic.List<UnityEngine.Sprite> spList = new System.Collections.Generic.List<UnityEngine.Sprite>();

        /// <summary>
        /// 创建菜单项
        /// </summary>
        public override GameObject Create()
        {
            // The handlers are subscribed before the prefab loads, so they are registered even
            // when loading fails.
            this.OnMouseClick();
            this.OnMouseEnter();
            this.OnmouseExit();
            this.OnMouseDown();
            // Loads the same child-menu prefab that the other ratio entries use.
            obj = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabImageCutWithChildMenu");
            if (obj != null)
            {
                Name = obj.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    // Localised label text.
                    Name.text = MultiLanguageDef.CutImageTitle_CutSize4_3;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio4_3ImageCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }
                ShortCutKey = obj.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // The entry has no shortcut, so the label is emptied; a greyed entry still
                    // wraps this empty text in a colour tag.
                    ShortCutKey.text = "";
                }
                else if (ShortCutKey == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio4_3ImageCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }
                Icon = obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio4_3ImageCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = obj.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatio4_3ImageCut ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }

                // Replaces the empty starting list; the handlers index straight into the result.
                spList = LoadABResourceForPrefabsBGSprite();
                // A greyed entry gets the "_dis" icon and grey text and ignores all mouse input.
                if (!isActive)
                {
                    // Only Name is checked, but Icon and ShortCutKey are also used in this branch.
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Ratio4-3ImageCut_dis");
                        // Grey rich-text colour tag around the text already set, so the greyed
                        // look needs rich text enabled on the Text.
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else if (isActive)
                {
                    // Enabled entries show the "_nor" icon; the greyed branch above uses "_dis".
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Ratio4-3ImageCut_nor");
                }
            }
            else if (obj == null)
            {
                LogHelper.Log("##  Cs:MenuItemRatio4_3ImageCut ,func:Create() ,error: obj为null  ##");
            }
            // Returns the prefab root, or null when loading failed.
            return obj;
        }

        /// <summary>
        /// 鼠标经过相应函数
        /// </summary>
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            // A greyed entry never highlights.
            if (isActive)
            {
                // Ignores enter events aimed at objects outside this entry.
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // A repeated enter resets and then sets the highlight again, so the entry
                    // stays lit.
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    // Index 1 of the sprite list is the hover background.
                    BG.sprite = spList[1];

                }
            }
        }

        /// <summary>
        /// 鼠标离开相应函数
        /// </summary>
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            // Greyed entries never set the highlight, so there is nothing to clear.
            if (isActive)
            {
                if (_isSelected)
                {
                    // Clears the highlight whenever an exit arrives, wherever the pointer is.
                    BG.sprite = null;
                    // Cleared so that the next enter lights the entry afresh.
                    _isSelected = false;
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
                    // Index 0 is the pressed background.
                    BG.sprite = spList[0];
                }
            }
        }

        /// <summary>
        /// 鼠标点击响应函数
        /// </summary>
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            // Greyed entries ignore clicks, so a greyed entry never starts cropping.
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // Shows the pressed background before cropping starts.
                    BG.sprite = spList[0];
                    // Current picture selection; null skips cropping, but the menu still closes
                    // below.
                    System.Collections.Generic.List<ItemImageComp> select = ImageCutEditController.GetSelectItemList();
                    if (select != null)
                    {
                        // Each picture is cropped on its own, so one that fails does not stop the
                        // rest.
                        foreach (var item in select)
                        {
                            // Resolved from the container on every pass; whether the same instance
                            // comes back depends on its registration.
                            ImageCutEditController ImageEditController = DependencyInjection.Container.Resolve<ImageCutEditController>();
                            // Size_4_3 gives 4 wide to 3 high, for example 1200 by 900.
                            if (ImageEditController.ImageCutFunc(item, ImageCutMode.AspectRatio, CutProportionType.Size_4_3, CutShapeBasicType.rectangular))
                            {
                                // Runs only for pictures where cropping started successfully.
                                ImageEditController.SetShapeItemInfo(item,true, true);
                            }
                        }
                    }
                    // Closes the whole context menu after the click.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
