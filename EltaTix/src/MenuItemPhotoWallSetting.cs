/*
 * Builds one context-menu entry from an asset-bundle prefab and, on click, opens the photo wall
 * settings. Create loads the prefab into the inherited beg and caches its Name, ShortCutKey, Icon
 * and BG children. It also loads the background sprite list and picks the normal or greyed look
 * from isActive. The mouse handlers then share beg, BG, spList and _isSelected: entering
 * highlights the item with spList[1], leaving clears the background, pressing shows spList[0], and
 * clicking switches the main dialog to the format menu bar, shows the photo wall bar and closes
 * the context menu. Each handler does nothing while isActive is false.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 图片墙设置
    /// </summary>
    class MenuItemPhotoWallSetting : MenuItem
    {
        /// <summary>
        /// Parts of the loaded prefab, found by child path in Create; they stay null when the
        /// prefab cannot be loaded.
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
        /// Returns beg, which is null when the bundle load fails; in that case only a log line is
        /// written and none of the UI fields are set.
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
                    // The label is fixed; for an inactive item it is wrapped in a grey color tag
                    // further down.
                    Name.text = "图片墙设置";
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPhotoWallSetting ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.File);
                }

                //快捷键
                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // The entry has no shortcut, so the label is emptied rather than left with the
                    // prefab's text.
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPhotoWallSetting ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.File);
                }

                //前面背景
                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPhotoWallSetting ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.File);
                }


                //背景
                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemPhotoWallSetting ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.File);
                }
                // The handlers index this list at 1 for the hover background and at 0 for the
                // pressed one, so it needs at least two sprites.
                spList = LoadABResourceForPrefabsBGSprite();

                // An inactive item gets the disabled icon and both labels wrapped in a grey
                // rich-text color tag. For example, the name becomes
                // <color=#BEBEBEFF>图片墙设置</color>, and the empty shortcut becomes a tag pair with
                // nothing to show.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_PhotoWallSetting_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    // Active items only get the normal icon; their labels keep the prefab's
                    // default color.
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_PhotoWallSetting_nor");
                }

            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemPhotoWallSetting ,func:Create() ,error: obj为null  ##", LogHelper.LogType.File);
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
                        // Re-entering while already selected first runs OnExit, which clears
                        // _isSelected and the background, so the highlight is then set again from
                        // a clean state.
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
                    // The do/while(false) body runs exactly once. Only a selected item resets, so
                    // a second exit in a row changes nothing.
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
                // Pressing inside the item swaps to the pressed background spList[0]; _isSelected
                // is left as it is.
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
                        // OnSwitchToMenuBar's result is cast with as, which gives null if the bar
                        // is not a FormatMenuBar; the photo wall bar is then not shown.
                        FormatMenuBar formatMenuBar = dlgMain.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                        if (formatMenuBar != null)
                        {
                            // Whether or not DlgMain or the format bar was found, the context menu
                            // is closed after this block.
                            formatMenuBar.ShowChildMenuBar<PhotoWallBar>();
                        }
                    }
                    //关闭菜单
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
