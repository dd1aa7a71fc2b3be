/*
 * Builds a context-menu entry that switches the main dialog to the format menu bar, shows its
 * shape sub-bar and closes the context menu. Create loads the entry prefab from the context-menu
 * asset bundle, fills the label from the language table and blanks the shortcut. It picks the
 * normal or disabled shape-format icon from isActive at that moment, then loads the background
 * sprites into spList. The mouse handlers share _isSelected and spList: enter shows the hover
 * sprite, down and click show the pressed one, and exit clears it. Every handler does nothing
 * while isActive is false, and Create must have set beg before events arrive.
 */
using MultiLanguage;
using PriviZo.InputEvent;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix

{   /// <summary>
    /// 形状样式菜单项。
    /// </summary>
    class MenuItemShapeFormat : MenuItem
{//将要实现的预制体导入，图标的更改，鼠标的方法。

        /// <summary>
        /// Label text; when the entry is inactive, it is wrapped in a grey color tag.
        /// </summary>
        Text Name = null;
        Text ShortCutKey = null;
        Image BG = null;
        Image Icon = null;
        /// <summary>
        /// Tracks whether the hover background is shown, so OnExit only clears BG after an OnEnter
        /// on this entry.
        /// </summary>
        bool _isSelected = false;
        List<Sprite> spList = new List<Sprite>();

        /// <summary>
        /// Shape-format entry. Its label comes from the language table by ID instead of a fixed
        /// string.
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

            // A null prefab is only logged and null is returned; the handlers use beg.transform
            // and depend on this load having succeeded.
            if (beg != null)
            {
                //获取菜单项中的Text
                Name = this.beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    //修改Text
                    Name.text=MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_SETTINGSHAPE");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemShapeFormat ,func:Create() ,error:修改文本失败 obj中的Name为null  ##", LogHelper.LogType.EltaTix);
                }
                //ShortCutKey文本
                ShortCutKey = this.beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // Cleared here, so the greying step later wraps an empty shortcut.
                    ShortCutKey.text = string.Empty;
                }
                else if (ShortCutKey == null)
                {
                    LogHelper.Log("##  Cs:MenuItemShapeFormat ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##", LogHelper.LogType.EltaTix);
                }

                //获取菜单项中的Icon
                Icon = this.beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemShapeFormat ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.EltaTix);
                }

                //获取菜单项的的BG
                BG = this.beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemShapeFormat ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.EltaTix);
                }
                //导入背景图片材质
                spList = LoadABResourceForPrefabsBGSprite();

                // Greying applies only when the Name child exists, and it also needs ShortCutKey
                // and Icon to be present.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        //导入该菜单项Icon图标的材质
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(UnityEngine.Application.streamingAssetsPath, @"ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_ShapeFormat_dis");

                        //名字和快捷键灰化
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        // The color tag wraps the current text; the blank shortcut becomes a tag
                        // pair with nothing inside.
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
                LogHelper.Log("##  Cs:MenuItemShapeFormat ,func:Create() ,error: obj为null  ##", LogHelper.LogType.EltaTix);
            }
            // Returns beg, which is null when loading failed.
            return beg;
        }
        #region 实现接口, 用来实现菜单项的图标的更改。
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // IsChildOf is true for beg itself and its descendants, so only this entry's own
                // targets set the hover look.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    if (_isSelected)
                    {
                        // Clearing first means that two enters in a row still end with one hover
                        // state.
                        OnExit(eventInfo);
                    }

                    _isSelected = true;

                    // The hover sprite is index 1. This needs at least two background sprites from
                    // the bundle.
                    this.BG.sprite = spList[1];
                }
            }
        }

        /// <summary>
        /// Any exit event clears the hover, with no target check.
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
                    // The pressed look is shown on mouse down; a click sets the same sprite before
                    // the menu closes.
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

                    //图形样式，就跳转到形状样式界面。
                    DlgMain mainDlg = UIManager.Instance.GetExistDlg<DlgMain>();
                    // Without a main dialog, the format bar is skipped, but the menu still closes.
                    if (mainDlg != null)
                    {
                        // The as cast yields null for a bar of another type, in which case the
                        // shape sub-bar is not shown.
                        FormatMenuBar stage = mainDlg.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                        //选中形状子菜单
                        if (stage != null)
                            stage.ShowChildMenuBar<ShapeMenuBar>();
                    }
                    //关闭目录菜单
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
        #endregion

    }
}
