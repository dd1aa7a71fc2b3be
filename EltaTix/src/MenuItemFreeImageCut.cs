/*
 * A context-menu entry for free image cutting. Create loads its prefab from an asset bundle, sets
 * the localized label, clears the shortcut text, and chooses the normal or disabled icon. When the
 * item is inactive, the texts are also greyed with a rich-text colour tag. The mouse handlers swap
 * the background sprite: spList[1] on hover, spList[0] on press, and null on exit. A click runs a
 * free cut on every selected image item and then closes the context menu. Each handler does
 * nothing unless isActive is set and, except for exit, unless the event target lies under this
 * item's object.
 */
using System.Collections.Generic;
using CutShapeBasicType = PriviZo.ShapeComponent.ShapeBasicType;
using System.IO;
using Autofac;
using UnityEngine;
using UnityEngine.UI;
using SylaTec;
using PriviZo.InputEvent;
using _3DPPT_IMAGE;
using PriviZo.ItemCut;
using PriviZo.PPTFile;
using PriviZo.DataProvider.BaseData;

namespace EltaTix
{
    class MenuItemFreeImageCut : MenuItem
    {

        GameObject obj = null;
        Text Name = null;
        Text ShortCutKey = null;
        Image BG = null;
        Image Icon = null;
        /// <summary>
        /// Tracks whether the hover background is showing, so OnExit clears it only once.
        /// </summary>
        bool _isSelected = false;
        List<Sprite> spList = new List<Sprite>();

        public override GameObject Create()
        {
            // These base calls run before the prefab loads. The handlers below use obj, BG and
            // spList, which are only set once loading succeeds.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            obj = LoadABResource(Path.Combine(Application.streamingAssetsPath,"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabImageCutWithChildMenu");

            if (obj != null)
            {
                Name = obj.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageDef.CutImage_BtnFreeCut;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemFreeImageCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.Debug);
                }

                ShortCutKey = obj.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "";
                }
                else if (ShortCutKey == null)
                {
                    LogHelper.Log("##  Cs:MenuItemFreeImageCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.Debug);
                }

                Icon = obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemFreeImageCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.Debug);
                }

                BG = obj.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemFreeImageCut ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.Debug);
                }

                // The handlers index 0 (pressed) and 1 (hover), so this list needs at least two
                // sprites.
                spList = LoadABResourceForPrefabsBGSprite();

                // An inactive item gets the _dis icon, and its label and shortcut are wrapped in a
                // grey colour tag. An active item gets the _nor icon and keeps plain text.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite( Path.Combine(Application.streamingAssetsPath,"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_FreeImageCut_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);                        
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite( Path.Combine(Application.streamingAssetsPath,"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_FreeImageCut_nor");
                }

            }
            else if (obj == null)
            {
                LogHelper.Log("##  Cs:MenuItemFreeImageCut ,func:Create() ,error: obj为null  ##", LogHelper.LogType.Debug);
            }
            return obj;
        }

        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {             
                    // On a repeated enter, OnExit runs first and clears the background before the
                    // hover sprite is set again.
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
            // This handler does not check the event target, so any exit while hovered clears the
            // background.
            if (isActive )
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
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform) )
                {
                    BG.sprite = spList[0];

                    // When the list is null, nothing is cut, but the context menu below still
                    // closes.
                    var lst = ImageCutEditController.GetSelectItemList();
                    if(lst != null)
                    {
                        foreach(var item in lst)
                        {
                            // The controller is resolved from the container on each pass.
                            // SetShapeItemInfo runs only for items where ImageCutFunc returns
                            // true, called with the free-transform mode, the original proportion
                            // and the rectangle shape.
                            var IceCtrl = Autofac.DependencyInjection.Container.Resolve<ImageCutEditController>();
                            if(IceCtrl.ImageCutFunc(item, ImageCutMode.自由变形, CutProportionType.原始比例, CutShapeBasicType.矩形))
                            {
                                IceCtrl.SetShapeItemInfo(item, true, true);
                            }
                        }
                    }


                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
