/*
 * Builds the "insert column on the right" item of the form-cell insert submenu and triggers that
 * insert on click. Create loads the child-item prefab, caches its Name, Icon and BG parts, and
 * picks the normal or disabled icon from isActive. Pointer handlers share _isSelected and spList
 * to switch the background between hover, pressed and cleared. OnClick has a new FormOperation
 * insert a column on the right, then closes the context menu.
 */
using PriviZo.Form;
using PriviZo.InputEvent;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    internal class MenuItemInsertFormRightColumn : MenuItem
    {
        /// <summary>
        /// Controls whether a click closes DlgContextMenu after inserting; false keeps the menu on
        /// screen.
        /// </summary>
        public bool isAutoCloseSelf = true;
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;
        /// <summary>
        /// True while the hover background is applied; OnExit clears the background only in that
        /// state.
        /// </summary>
        private bool _isSelected = false;

        //三种状态图片
        private List<Sprite> spList = new List<Sprite>();

        public override GameObject Create()
        {
            // The base-class hooks are invoked before the prefab is loaded; the overrides below
            // only react to targets inside beg, including beg itself.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            //创建容器
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuChildItem");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<UnityEngine.UI.Text>();
                if (Name != null)
                {
                    Name.text = "从右侧插入列";
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<UnityEngine.UI.Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:获取背景 obj中的Icon为null  ##", LogHelper.LogType.Error);
                }

                BG = beg.transform.Find("BG").GetComponent<UnityEngine.UI.Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error:获取背景 obj中的BG为null  ##", LogHelper.LogType.Error);
                }

                //加载 按下，离开时的背景图片
                spList = LoadABResourceForPrefabsBGSprite();

                // Disabled items use the _dis icon and a colour-tagged label, so T becomes
                // <color=#BEBEBEFF>T</color>; enabled items use the _nor icon.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_RightInsertColumn_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        if (ShortCutKey != null)
                        {
                            ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                        }
                    }

                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_RightInsertColumn_nor");
                }
            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemDeleteItem ,func:Create() ,error: obj为null  ##", LogHelper.LogType.Error);
            }

            return beg;
        }

        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // If already selected, OnExit resets state first, so a second enter without an
                    // exit still leaves exactly one hover state.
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
                // Pressing shows the pressed background; the selection flag is left for OnExit to
                // clear.
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                }
            }
        }

        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];

                    // Exceptions from the insert are only logged, so closing the menu below is not
                    // skipped.
                    try
                    {
                        FormOperation op = new FormOperation();
                        op.InsertColumn(FormInsertDirection.FormInsertDirection_RIGHT);
                    }
                    catch (System.Exception e)
                    {
                        LogHelper.LogError(e, "");
                    }

                    if (isAutoCloseSelf)
                    {
                        UIManager.Instance.Close<DlgContextMenu>();
                    }
                }
            }
        }
    }
}
