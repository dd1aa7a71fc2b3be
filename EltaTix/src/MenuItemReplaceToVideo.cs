/*
 * Builds the "视频" entry of a context menu from the same bundle prefab the image entry uses, and
 * gives it hover and press backgrounds. Create finds the Name, Icon and BG children, loads the
 * background sprite list, and uses isActive to choose the normal icon or a greyed label with the
 * disabled icon. The pointer handlers share _isSelected and spList to switch the background, and
 * they act only while the item is active. A click schedules DelayExecute and closes the context
 * menu. On a later step, DelayExecute runs ItemResReplacer with the Video target over the selected
 * items.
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
    internal class MenuItemReplaceToVideo:MenuItem
    {
        GameObject _obj;
        Text _name;
        Image _bg;
        Image _icon;
        bool _isSelected=false;
        /// <summary>
        /// Background sprites loaded in Create. Hover uses index 1 and press uses index 0, so at
        /// least two entries are required.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();

            // A failed load leaves _obj null. That case is only logged below, and null is
            // returned.
            _obj =LoadABResource(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuChildItem");
            if (_obj!=null)
            {
                _name = _obj.transform.Find("Container/Name").GetComponent<Text>();
                if (_name!=null)
                {
                    _name.text = "视频";
                }
                else
                    Debug.LogError("##  Cs:MenuItemReplaceToVideo ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");



                _icon = _obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (_icon==null)
                {
                    Debug.LogError("##  Cs:MenuItemReplaceToVideo ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                _bg=_obj.transform.Find("BG").GetComponent<Image>();
                if (_bg==null)
                {
                    Debug.LogError("##  Cs:MenuItemReplaceToVideo ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                  
                }
                

                spList =LoadABResourceForPrefabsBGSprite();
              
                // The disabled look, a grey colour tag around the label text plus the _dis icon,
                // is applied only when the Name text was found.
                if (!isActive)
                {
                    if (_name!=null)
                    {
                        _icon.sprite = LoadAbresourceForSprite(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ReplaceToVideo_dis");
                        _name.text =string.Format("<color=#BEBEBEFF>{0}</color>", _name.text);
                    }

                }
                else
                {
                    _icon.sprite = LoadAbresourceForSprite(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ReplaceToVideo_nor");
                }

            }
            else if (_obj==null)
            {
                Debug.LogError("##  Cs:MenuItemReplaceToVideo ,func:Create() ,error: obj为null  ##");
            }

            return _obj;
        }

        #region 实现接口

        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // IsChildOf is true for the item root itself as well as its descendants, so the
                // whole item area reacts.
                if (eventInfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    // Re-entering while already selected runs OnExit first, which resets the flag
                    // and background before the hover sprite is set again.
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
            if (isActive)
            {
                // Only a selected item is cleared. A stray exit event does nothing.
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
                if (eventinfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    this._bg.sprite = spList[0];
                }
            }
        }

        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    this._bg.sprite = spList[0];
                    // The replacement work is deferred through a task, and the context menu close
                    // request is issued immediately after.
                    PRIRAVEXCommon.Task.CreateTask(DelayExecute(), true);
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }

        IEnumerator DelayExecute()
        {
            // Yielding once delays the selection lookup and replacer run until the iterator's next
            // step, after this click handler has finished.
            yield return null;
            List<PriviZo.DataProvider.BaseData.BaseInstance> selectedItemList = DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().GetSelectedItems();

            IResReplacerFactory factory = new ResReplacerFactory(selectedItemList);

            ItemResReplacer replacer = new ItemResReplacer();
            replacer.ResReplacerFactory = factory;
            // The same factory and replacer flow as the image item, differing only in the Video
            // target.
            replacer.Execute(ResReplacerTarget.Video);
        }

        #endregion
    }
}
