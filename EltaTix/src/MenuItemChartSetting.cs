/*
 * Builds a context-menu entry that opens the chart editing panel and the format bar's chart
 * sub-bar, then closes the context menu. Create loads the entry prefab from the context-menu asset
 * bundle and finds its label, shortcut, icon and background children. It picks the normal or
 * disabled icon from isActive as it is at that moment. The mouse handlers share _isSelected and
 * spList to swap the background: hover on enter, pressed on down and click, and none on exit.
 * Every handler does nothing while isActive is false, and the handlers read beg.transform, so
 * Create must have produced beg before events are handled.
 */
using MultiLanguage;
using PriviZo.InputEvent;
using SylaTec;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix

{   /// <summary>
    /// 图表设置菜单项。
    /// </summary>
    class MenuItemChartSetting : MenuItem
{//将要实现的预制体导入，图标的更改，鼠标的方法。

        /// <summary>
        /// Label text; Create sets it, and when the entry is disabled it wraps it in a grey color
        /// tag.
        /// </summary>
        Text Name = null;
        Text ShortCutKey = null;
        Image BG = null;
        Image Icon = null;
        /// <summary>
        /// True while the hover background is shown; OnEnter sets it and OnExit clears it, so exit
        /// only touches BG after a matching enter.
        /// </summary>
        bool _isSelected = false;
        /// <summary>
        /// Starts empty and is replaced in Create by the bundle's background sprites, which the
        /// handlers read by index.
        /// </summary>
        List<Sprite> spList = new List<Sprite>();

        /// <summary>
        /// Also registers the mouse-down handler, which the replace entries do not.
        /// </summary>
        public override GameObject Create()
        {
            //注册鼠标事件

            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            //获取菜单预制体
            beg = LoadABResource(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");

            // When the prefab fails to load, only a log line is written and null is returned; the
            // child references and spList keep their initial values.
            if (beg != null)
            {
                //获取菜单项中的Text
                Name = this.beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    //修改Text
                    Name.text = "图表设置";
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemShapeFormat ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.EltaTix);
                }
                //ShortCutKey文本
                ShortCutKey = this.beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // The shortcut is blanked here, so greying it later wraps an empty string in
                    // the color tag.
                    ShortCutKey.text = string.Empty;
                }
                else if (ShortCutKey == null)
                {
                    LogHelper.Log("##  Cs:MenuItemChartSetting ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.EltaTix);
                }

                //获取菜单项中的Icon
                Icon = this.beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemChartSetting ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.EltaTix);
                }

                //获取菜单项的的BG
                BG = this.beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemChartSetting ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.EltaTix);
                }
                //导入背景图片材质
                spList = LoadABResourceForPrefabsBGSprite();

                // Reuses the shape-format icons for its enabled and disabled states.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        //导入该菜单项Icon图标的材质
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ShapeFormat_dis");

                        //名字和快捷键灰化
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        // This line assumes ShortCutKey was found. The null case above is only
                        // logged.
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ShapeFormat_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemChartSetting ,func:Create() ,error: obj为null  ##", LogHelper.LogType.EltaTix);
            }
            // The returned object is the same beg that the handlers test event targets against.
            return beg;
        }
        #region 实现接口, 用来实现菜单项的图标的更改。
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Transform.IsChildOf is also true for beg itself, so events on the entry's root
                // and on any descendant count, while targets of other entries are ignored.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    if (_isSelected)
                    {
                        // Re-entering while already selected first runs OnExit, which clears BG
                        // and _isSelected, and then both are set again, leaving one hover state.
                        OnExit(eventInfo);
                    }

                    _isSelected = true;

                    // Index 1 of spList is the hover background and index 0 is the pressed
                    // background. Both must exist.
                    this.BG.sprite = spList[1];
                }
            }
        }

        /// <summary>
        /// There is no target check here: any exit event while selected clears the hover look, even
        /// one aimed elsewhere.
        /// </summary>
        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    this.BG.sprite = null;
                    _isSelected = false;
                }
            }
        }

        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // The pressed sprite stays until an exit event or a click replaces it.
                    this.BG.sprite = spList[0];
                }
            }
        }


        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            //验证菜单项被鼠标点击到。
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    //切换菜单项的背景图片
                    this.BG.sprite = spList[0];

                    //图表设置，就跳转到图表编辑界面。
                    DlgMain mainDlg = UIManager.Instance.GetExistDlg<DlgMain>();
                    // The chart panel opens only when the "UIChartEdit" module is active. It is
                    // used without checking that mainDlg exists.
                    if (ModuleUIManager.Instance.IsItemActive("UIChartEdit"))
                    {
                        // Open returns the panel instance, which is then handed to the main
                        // dialog's right container.
                        UIChartEdit charEdit = UIManager.Instance.Open<UIChartEdit>();
                        mainDlg.ShowInRightContainer(charEdit);
                    }

                    // Switching to the chart sub-bar inside the format bar is gated on its own
                    // module flag, separate from the panel.
                    if (ModuleUIManager.Instance.IsItemActive("ChartMenuBar"))
                    {
                        if (mainDlg != null)
                        {
                            // The switch result is cast with as, so a bar that is not a
                            // FormatMenuBar gives null and the chart sub-bar is skipped.
                            FormatMenuBar stage = mainDlg.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                            //选中图表子菜单
                            if (stage != null)
                                stage.ShowChildMenuBar<ChartMenuBar>();

                        }
                    }
                    //关闭目录菜单
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
        #endregion

    }
}
