/*
 * Builds the context-menu entry that replaces the resource of the selected items. Create loads the
 * shared prefab into _obj, sets the label, caches the UI parts and picks the normal or disabled
 * icon by isActive. The mouse handlers share _obj, _bg, spList and _isSelected to show the hover
 * and pressed backgrounds. A click starts DelayExecute as a task and then closes the context menu.
 * After its first yield, that enumerator reads the current selection from the dependency
 * container, wires a ResReplacerFactory into an ItemResReplacer and runs it on the target returned
 * by ReplaceResUtility.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PriviZo.DataProvider.BaseData;
using LordeMex;
using GalroRo;
using EltaTix.ResReplacer;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;
using Autofac;

namespace EltaTix
{
    /// <summary>
    /// Unlike the items that use the inherited beg, this one keeps its prefab instance in its own
    /// _obj field, and every handler tests against that.
    /// </summary>
    class MenuItemReplaceRes : MenuItem
    {
        //右键菜单物体
        private GameObject _obj;
        //菜单的名字
        private Text _name;
        //快捷键
        private Text _shortCutKey;
        //背景颜色
        private Image _bg;
        //icon
        private Image _icon;

        //是否被选中
        private bool _isSelected = false;
        //sprite列表
        private List<Sprite> spList = new List<Sprite>();

        /// <summary>
        /// Returns _obj, or null when the prefab cannot be loaded; in that case the failure is
        /// logged as an error and no UI field is set.
        /// </summary>
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();

            _obj = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (_obj != null)
            {
                //名字
                this._name = _obj.transform.Find("Container/Name").GetComponent<Text>();
                if (_name != null)
                {
                    // The label is fixed; the shortcut label below is emptied because the entry
                    // has none.
                    this._name.text = "替换";
                }
                else
                {
                    Debug.LogError("##  Cs:MenuItemReplaceRes ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                //快捷键
                this._shortCutKey = _obj.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (_shortCutKey != null)
                {
                    this._shortCutKey.text = string.Empty;
                }
                else
                {
                    Debug.LogError("##  Cs:MenuItemReplaceRes ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                //前面背景
                this._icon = _obj.transform.Find("Container/Icon").GetComponent<Image>();
                if (_icon == null)
                {
                    Debug.LogError("##  Cs:MenuItemReplaceRes ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                //背景
                this._bg = _obj.transform.Find("BG").GetComponent<Image>();
                if (_bg == null)
                {
                    Debug.LogError("##  Cs:MenuItemReplaceRes ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                // Index 1 of this list is the hover background and index 0 the pressed one, so at
                // least two sprites are needed.
                spList = LoadABResourceForPrefabsBGSprite();

                // An inactive item gets the disabled icon and grey rich-text labels; for example,
                // 替换 becomes <color=#BEBEBEFF>替换</color>.
                if (!isActive)
                {
                    if (_name != null)
                    {
                        this._icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ResReplacer_dis");
                        this._name.text = string.Format("<color=#BEBEBEFF>{0}</color>", _name.text);
                        this._shortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", _shortCutKey.text);
                    }
                }
                else
                {
                    // Active items get the normal icon; their labels keep the default color.
                    this._icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ResReplacer_nor");
                }
            }
            else if (_obj == null)
            {
                Debug.LogError("##  Cs:MenuItemReplaceRes ,func:Create() ,error: obj为null  ##");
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
                if (eventInfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    //当前已被选中则先还原
                    if (_isSelected)
                    {
                        // Re-entering while selected runs OnExit first, so the highlight is
                        // cleared and then set again.
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    //突出背景
                    this._bg.sprite = spList[1];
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
                    // Only a selected item resets, so repeated exits have no further effect.
                    _isSelected = false;
                    //还原背景装备
                    this._bg.sprite = null;
                }
            }
        }

        /// <summary>
        /// 鼠标按下时触发
        /// </summary>
        /// <param name="eventinfo"></param>
        protected override void OnDown(PriviZo.InputEvent.MouseManager.ResonseInfo eventinfo)
        {
            //功能是否激活
            if (isActive)
            {
                // Pressing inside the item shows the pressed background; the selection flag is
                // unchanged.
                if (eventinfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    this._bg.sprite = spList[0];
                }
            }
        }

        /// <summary>
        /// 鼠标按下右键后抬起触发
        /// </summary>
        /// <param name="eventInfo"></param>
        protected override void OnClick(PriviZo.InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            //功能是否激活
            if (isActive)
            {
                //如果是所在子物体
                if (eventInfo.objTarget.transform.IsChildOf(_obj.transform))
                {
                    //鼠标选中样式颜色清空
                    this._bg.sprite = spList[0];
                    //功能实现  
                    Task.CreateTask(DelayExecute(), true);
                    //关闭菜单
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }

        /// <summary>
        /// Started from OnClick through Task.CreateTask; right after starting it, OnClick closes
        /// the context menu.
        /// </summary>
        IEnumerator DelayExecute()
        {
            // Nothing below runs until the enumerator is resumed after this yield.
            yield return null;
            // The selection is read on resume, not at the moment of the click, so it reflects
            // whatever is selected at that point.
            List<BaseInstance> selectedItemList = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            // The factory and GetSelfTarget receive the same list, so both work from one snapshot
            // of the selection.
            IResReplacerFactory factory = new ResReplacerFactory(selectedItemList);
            ItemResReplacer replacer = new ItemResReplacer();
            replacer.ResReplacerFactory = factory;
            replacer.Execute(ReplaceResUtility.GetSelfTarget(selectedItemList));
        }
    }
}
