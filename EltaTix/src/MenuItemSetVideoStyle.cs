/*
 * Builds the context-menu entry that opens the video style page of the format menu bar. Create
 * loads the shared prefab into beg, sets the label, empties the shortcut, caches the icon and
 * background, and picks the normal or disabled icon by isActive. The mouse handlers share beg, BG,
 * spList and _isSelected for the hover and pressed backgrounds. A click switches the main dialog
 * to the format menu bar, shows its video bar, moves that bar to its more page and closes the
 * context menu. Nothing reacts while isActive is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;


namespace EltaTix
{
    /// <summary>
    /// 设置视频样式
    /// </summary>
    class MenuItemSetVideoStyle : MenuItem
    {
        /// <summary>
        /// Prefab parts cached by Create; they stay null when the prefab is not loaded.
        /// </summary>
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        //是否被选中
        private bool _isSelected = false;
        //sprite列表
        private List<Sprite> spList = new List<Sprite>();

        /// <summary>
        /// Returns beg, or null after logging when the bundle load fails.
        /// </summary>
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();

            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                //名字
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    // The label is fixed; for an inactive item it is greyed further down.
                    Name.text = "设置视频样式";
                }
                else if (Name == null)
                {
                    Debug.LogError("##  Cs:MenuItemShapeFormat ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                //快捷键
                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // The entry has no shortcut, so the label is emptied.
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    Debug.LogError("##  Cs:MenuItemShapeFormat ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                //前面背景
                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    Debug.LogError("##  Cs:MenuItemShapeFormat ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }


                //背景
                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    Debug.LogError("##  Cs:MenuItemShapeFormat ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                // spList[1] is the hover sprite and spList[0] the pressed one, so the list needs
                // at least two entries.
                spList = LoadABResourceForPrefabsBGSprite();

                // Inactive: disabled icon and grey labels; for example, 设置视频样式 becomes
                // <color=#BEBEBEFF>设置视频样式</color>, and the empty shortcut becomes an empty tag
                // pair.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ShapeFormat_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    // Active items just get the normal icon and keep their default text color.
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ShapeFormat_nor");
                }

            }
            else if (beg == null)
            {
                Debug.LogError("##  Cs:MenuItemShapeFormat ,func:Create() ,error: obj为null  ##");
            }
            return beg;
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
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    //当前已被选中则先还原
                    if (_isSelected)
                    {
                        // Re-entering while selected runs OnExit first, clearing the highlight
                        // before it is set again.
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    //突出背景
                    BG.sprite = spList[1];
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
                do
                {
                    // The do/while(false) body runs once, and only a selected item resets its
                    // background.
                    if (_isSelected)
                    {
                        _isSelected = false;
                        //还原背景装备
                        BG.sprite = null;
                    }
                } while (false);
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
                // Pressing inside the item shows the pressed background; _isSelected is unchanged.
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
        protected override void OnClick(PriviZo.InputEvent.MouseManager.ResonseInfo eventInfo)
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
                    DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
                    //主页面菜单栏
                    if (dlgMain != null)
                    {
                        // The as cast gives null if the switched-to bar is not a FormatMenuBar;
                        // then no video bar is opened, but the context menu is still closed.
                        FormatMenuBar formatMenuBar = dlgMain.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                        if (formatMenuBar != null)
                        {
                            //打开视频面板
                            formatMenuBar.ShowChildMenuBar<VideoMenuBar>();
                            //拉到更多页面
                            VideoMenuBar videoMenuBar = formatMenuBar.GetComponentInChildren<VideoMenuBar>();
                            // GetComponentInChildren without includeInactive finds only components
                            // on active objects, so the video bar is looked up after
                            // ShowChildMenuBar. If none is found, the more page is not opened.
                            if (videoMenuBar != null)
                            {
                                videoMenuBar.OnMorePage();
                            }
                        }
                    }
                    //关闭菜单
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
