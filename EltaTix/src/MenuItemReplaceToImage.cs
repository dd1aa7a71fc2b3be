/*
 * Builds the "图片" entry of a context menu from a prefab in a bundle under the streaming assets
 * folder, and drives its background highlight from pointer events. Create loads the object, finds
 * its Name, Icon and BG children, loads the background sprites, and picks a normal or greyed look
 * from isActive. The enter, down and click handlers act only while the item is active and the
 * event target lies inside the item's object. A click closes the context menu and schedules
 * DelayExecute, which later runs ItemResReplacer with the Image target over the current selection.
 */
using Autofac;
using PRIRAVEXCommon;
using EltaTix.ResReplacer;
using PriviZo.InputEvent;
using SylaTec;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    internal class MenuItemReplaceToImage:MenuItem
    {
        GameObject _obj;
        Text _name;
        Text _shortCutKey;
        Image _bg;
        Image _icon;
        bool _isSelected=false;
        /// <summary>
        /// Filled in Create. Index 1 is shown on hover and index 0 on press, so the list must hold
        /// at least two sprites before any pointer handler runs.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();

            // If the load fails, _obj stays null; the branch below only logs it, and the caller
            // receives null.
            _obj =LoadABResource(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuChildItem");
            if (_obj!=null)
            {
                _name = _obj.transform.Find("Container/Name").GetComponent<Text>();
                if (_name!=null)
                {
                    _name.text = "图片";
                }
                else
                    Debug.LogError("##  Cs:MenuItemReplaceToImage ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");

                _icon = _obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (_icon==null)
                {
                    Debug.LogError("##  Cs:MenuItemReplaceToImage ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                _bg=_obj.transform.Find("BG").GetComponent<Image>();
                if (_bg==null)
                {
                    Debug.LogError("##  Cs:MenuItemReplaceToImage ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                  
                }
                spList =LoadABResourceForPrefabsBGSprite();
              
                // Create reads isActive only here. When inactive, the label is wrapped in a grey
                // rich-text colour tag and the disabled icon is used; otherwise the normal icon is
                // set.
                if (!isActive)
                {
                    if (_name!=null)
                    {
                        _icon.sprite = LoadAbresourceForSprite(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ReplaceToImage_dis");
                        _name.text =string.Format("<color=#BEBEBEFF>{0}</color>", _name.text);
                        if (_shortCutKey != null)
                        {
                            _shortCutKey.text =string.Format("<color=#BEBEBEFF>{0}</color>", _shortCutKey.text); 
                        }
                    }

                }
                else
                {
                    _icon.sprite = LoadAbresourceForSprite(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ReplaceToImage_nor");
                }

            }
            else if (_obj==null)
            {
                Debug.LogError("##  Cs:MenuItemReplaceToImage ,func:Create() ,error: obj为null  ##");
            }

            return _obj;
        }

        #region 实现接口

        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Transform.IsChildOf also returns true for the item's own transform, so a hit on
                // the root or on any descendant counts.
                if (eventInfo.objTarget != null && eventInfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    // If the item is already selected, OnExit clears the highlight and flag first,
                    // and then the hover sprite is applied again.
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }

                    _isSelected = true;
               
                    this._bg.sprite = spList[1];
                }
            }
        }

        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            // Clears only when _isSelected, so an exit without a matching enter leaves the
            // background unchanged.
            if (isActive)
            {
                if (_isSelected)
                {
                    this._bg.sprite = null;
                    _isSelected = false;
                }
            }
        }

        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget != null && eventinfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    this._bg.sprite = spList[0];
                }
            }
        }

        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget != null && eventInfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    this._bg.sprite = spList[0];
                    // The replacement is not run inline; it is handed to a task, and the close
                    // request for the menu follows right after scheduling.
                    PRIRAVEXCommon.Task.CreateTask(DelayExecute(), true);
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }

        IEnumerator DelayExecute()
        {
            // The code after this first yield runs only when the iterator is stepped again, so the
            // selection is read after OnClick has returned.
            yield return null;

            // The selection is resolved from the DI container at execution time, not when the menu
            // was built.
            List<PriviZo.DataProvider.BaseData.BaseInstance> selectedItemList = DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().GetSelectedItems();

            IResReplacerFactory factory = new ResReplacerFactory(selectedItemList);

            ItemResReplacer replacer = new ItemResReplacer();
            replacer.ResReplacerFactory = factory;
            replacer.Execute(ResReplacerTarget.Image);
        }

        #endregion
    }
}
