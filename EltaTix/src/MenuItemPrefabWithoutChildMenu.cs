/*
 * Builds a generic context-menu entry whose label, icons, enabled state and actions are all passed
 * in by the caller. A constructor stores the name, the normal and disabled icon names, isActive
 * and one or three callbacks. Create then loads the shared prefab into beg, fills the label,
 * caches the UI parts and chooses the icon by isActive. The mouse handlers share beg, BG, spList
 * and _isSelected: entering highlights with spList[1] and runs the enter callback, leaving clears
 * the background and runs the exit callback, pressing shows spList[0], and clicking runs the click
 * callback and closes the context menu. Nothing reacts while isActive is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.IO;
using PriviZo.InputEvent;
using SylaTec;
using LitJson;
using PriviZo.DataProvider.BaseData;
using _3DPPT_IMAGE;
using GalroRo;
using PriviZo.MediaComponent;
using SVGImporter;

namespace EltaTix
{
    /// <summary>
    /// 无子菜单的物体
    /// </summary>
    class MenuItemPrefabWithoutChildMenu : MenuItem
    {
        /// <summary>
        /// Returns the label passed to the constructor, not the text now on the Text component, so
        /// it carries no color tag even for an inactive item.
        /// </summary>
        public string MenuItemName
        {
            get { return _name; }
        }

        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        //是否被选中
        private bool _isSelected = false;
        //sprite列表
        private List<Sprite> spList = new List<Sprite>();

        /// <summary>
        /// The caller's label; Create writes it into the Name text as is.
        /// </summary>
        private string _name = null;
        /// <summary>
        /// Sprite names looked up in the same bundle as the prefab: _iconName for an active item,
        /// _diciconName for an inactive one.
        /// </summary>
        private string _iconName = null;
        private string _diciconName = null;
        /// <summary>
        /// Callbacks run by OnClick, OnEnter and OnExit. Each may be null and is then skipped.
        /// </summary>
        private System.Action OnClickFunc = null;
        private System.Action OnEnterFunc = null;
        private System.Action OnExitFunc = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">菜单名字</param>
        /// <param name="func">菜单功能函数</param>
        public MenuItemPrefabWithoutChildMenu(string name, string iconName, string diciconName, bool isactive, System.Action func)
        {
            // Short form: only the click action is set, so hovering changes just the background
            // and runs no callback.
            _name = name;
            _iconName = iconName;
            _diciconName = diciconName;
            isActive = isactive;
            OnClickFunc = func;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">菜单名字</param>
        /// <param name="ClickFunc">菜单功能函数</param>
        public MenuItemPrefabWithoutChildMenu(string name, string iconName, string diciconName, bool isactive, System.Action ClickFunc,
            System.Action EnterFunc, System.Action ExitFunc)
        {
            // Full form: the enter and exit actions fire alongside the hover background changes in
            // OnEnter and OnExit.
            _name = name;
            _iconName = iconName;
            _diciconName = diciconName;
            isActive = isactive;
            OnClickFunc = ClickFunc;
            OnEnterFunc = EnterFunc;
            OnExitFunc = ExitFunc;
        }

        /// <summary>
        /// Returns beg, or null when the prefab cannot be loaded; in that case the failure is only
        /// logged and no UI field is set.
        /// </summary>
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                //名字
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    // The caller's name is written unchanged here; for an inactive item it is
                    // wrapped in a grey tag further down.
                    Name.text = _name;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPrefabWithoutChildMenu ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.File);
                }

                //快捷键
                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // No shortcut is offered, so the prefab's shortcut label is emptied.
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPrefabWithoutChildMenu ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.File);
                }

                //前面背景
                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPrefabWithoutChildMenu ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.File);
                }


                //背景
                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPrefabWithoutChildMenu ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.File);
                }
                // spList must hold at least two sprites: index 1 is the hover background and index
                // 0 the pressed one.
                spList = LoadABResourceForPrefabsBGSprite();

                // Inactive: the icon comes from _diciconName and both labels turn grey. For
                // example, a name of Copy becomes <color=#BEBEBEFF>Copy</color>, and the empty
                // shortcut becomes an empty tag pair.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), _diciconName);
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    // Active: the icon comes from _iconName, and the labels keep the prefab's
                    // default color.
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), _iconName);
                }

            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemPrefabWithoutChildMenu ,func:Create() ,error: obj为null  ##", LogHelper.LogType.File);
            }
            return beg;
        }

        /// <summary>
        /// 鼠标划过时触发
        /// </summary>
        /// <param name="eventInfo"></param>
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            //功能是否激活
            if (isActive)
            {
                //如果是所在子物体
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    //当前已被选中则先还原
                    if (_isSelected)
                    {
                        // If already selected, OnExit runs first, clearing the background and
                        // firing OnExitFunc. A repeated enter therefore yields an exit callback
                        // followed by a fresh enter callback.
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    //突出背景
                    BG.sprite = spList[1];

                    // The enter callback runs only after the hover sprite is in place and
                    // _isSelected is true.
                    if (OnEnterFunc != null)
                    {
                        OnEnterFunc();
                    }
                }
            }

        }
        /// <summary>
        /// 鼠标移出时触发
        /// </summary>
        /// <param name="eventInfo"></param>
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            //功能是否激活
            if (isActive)
            {
                //如果被激活了，并未选中状态 
                do
                {
                    // Only a selected item resets, so OnExitFunc fires at most once per successful
                    // enter. The surrounding do/while(false) runs its body once.
                    if (_isSelected)
                    {
                        _isSelected = false;
                        //还原背景装备
                        BG.sprite = null;

                        if (OnExitFunc != null)
                        {
                            OnExitFunc();
                        }
                    }
                }
                while (false);
            }
        }

        /// <summary>
        /// 鼠标按下时触发
        /// </summary>
        /// <param name="eventinfo"></param>
        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            //功能是否激活
            if (isActive)
            {
                // Pressing inside the item shows the pressed sprite without touching _isSelected.
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                }
            }
        }

        /// <summary>
        /// 鼠标按下右键后抬起触发
        /// </summary>
        /// <param name="eventInfo"></param>
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            //功能是否激活
            if (isActive)
            {
                //如果是所在子物体
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    //鼠标选中样式颜色清空
                    BG.sprite = spList[0];
                    //功能实现
                    if (OnClickFunc != null)
                    {
                        // The action runs before the context menu is closed. The close happens
                        // whether or not a click action was given.
                        OnClickFunc();
                    }
                    //关闭菜单
                    UIManager.Instance.Close<DlgContextMenu>();

                }
            }
        }

    }
}
