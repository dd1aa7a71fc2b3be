/*
 * A context-menu entry that re-cuts every selected image back to its original size, keeping the
 * item's ratio and a rectangular shape. Create loads the item prefab from an asset bundle and
 * finds its name, shortcut, icon and background parts. It then picks the normal or disabled icon
 * depending on isActive. The hover and press handlers swap the background sprite only while the
 * item is active. OnClick runs ImageCutFunc on each selected image, applies SetShapeItemInfo to
 * those the cut accepted, and then closes the context menu.
 */
using Autofac;
using CutShapeBasicType = PriviZo.ShapeComponent.ShapeBasicType;
using PriviZo;
using PriviZo.InputEvent;
using PriviZo.ItemCut;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    internal class MenuItemRatioOriImageCut : MenuItem
	{
        private GameObject obj = null;
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        /// <summary>
        /// True while the hover sprite is showing; OnExit clears the background only when this is
        /// set.
        /// </summary>
        private bool _isSelected = false;
        /// <summary>
        /// Background sprites: index 1 is for hover and index 0 for press, so at least two entries
        /// are required.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            obj = LoadABResource
            (
                Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"),
                "ContextMenuItemPrefabImageCutWithChildMenu"
            );
            if (obj != null)
            {
                Name = obj.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageDef.CutImageTitle_CutOldSize;
                }
                else if (Name == null)
                {

                    LogHelper.Log("##  Cs:MenuItemRatioOriImageCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");

                }
                ShortCutKey = obj.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // The shortcut text is emptied, so no key hint is shown for this entry.
                    ShortCutKey.text = "";
                }
                else if (Name== null)
                {

                    LogHelper.Log("##  Cs:MenuItemRatioOriImageCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");

                }
                Icon = obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemRatioOriImageCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##");


                }
                BG = obj.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                   LogHelper.Log("##  Cs:MenuItemRatioOriImageCut ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
   

                // This is loaded before the active check, so even an inactive item holds the
                // sprites.
                spList = LoadABResourceForPrefabsBGSprite();

                // An inactive item gets the disabled icon, and its label and shortcut are wrapped
                // in a rich-text colour tag; for example, a name X becomes
                // <color=#BEBEBEFF>X</color>.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_RatioOriImageCut_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    // An active item only swaps the icon and leaves the text in its default
                    // colour.
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_RatioOriImageCut_nor");
                }

            }
            else if (obj == null)


            {
                LogHelper.Log("##  Cs:MenuItemRatioOriImageCut ,func:Create() ,error: obj为null  ##");


            }

            return obj;
        }
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Events whose target lies outside this item's object are ignored.
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    // If the pointer re-enters, OnExit first resets the state and then the hover
                    // sprite is set again.
                    BG.sprite = spList[1];
                }
            }
            
        }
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
        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    BG.sprite = spList[0];
                }
            }
        }
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // The pressed sprite is set before the cut work starts.
                    BG.sprite = spList[0];
                    // A null list means nothing is selected, so no cut is done, but the menu still
                    // closes.
                    List<_3DPPT_IMAGE.ItemImageComp> _itemlist  = ImageCutEditController.GetSelectItemList();
                    if (_itemlist != null)
                    {
                        foreach (_3DPPT_IMAGE.ItemImageComp _item in _itemlist)
                        {
                            // The controller is taken from the dependency container on each pass
                            // of the loop.
                            ImageCutEditController _controller = DependencyInjection.Container.Resolve<ImageCutEditController>();
                            // The size-to-original mode is used with the item's ratio and a
                            // rectangle; SetShapeItemInfo runs only for items where ImageCutFunc
                            // returned true.
                            if (_controller.ImageCutFunc(_item, ImageCutMode.ImageSizeToOriginal, CutProportionType.ByItemRatio, CutShapeBasicType.Rectangle))
                            {
                                _controller.SetShapeItemInfo(_item, true, true);
                            }
                        }
                    }
                    // The menu closes whether or not any item was changed.
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
	}
}
