/*
 * Builds the "insert row below" item of the form-cell insert submenu and runs that insert when it
 * is clicked. Create loads the child-item prefab, caches its Name, Icon and BG parts, and picks
 * the normal or disabled icon from isActive. The pointer handlers share _isSelected and spList to
 * switch the BG sprite between hover, pressed and none. OnClick asks a new FormOperation to insert
 * a row below, then closes the context menu.
 */
using PriviZo.Form;
using PriviZo.InputEvent;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    internal class MenuItemInsertFormDownRow : MenuItem
    {
        /// <summary>
        /// When true, a click also closes DlgContextMenu after the insert; set it to false to keep
        /// the menu open.
        /// </summary>
        public bool isAutoCloseSelf = true;
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;
        /// <summary>
        /// Tracks whether the hover background is shown, so OnExit clears it only once per hover.
        /// </summary>
        private bool _isSelected = false;

        //三种状态图片
        private List<Sprite> spList = new List<Sprite>();

        public override GameObject Create()
        {
            // The base-class hooks are called before the prefab loads; each override below acts
            // only on events whose target is beg or one of its children.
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
                    Name.text = "从下方插入行";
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

                // Inactive items get the _dis icon and a colour-tagged label, so a label T becomes
                // <color=#BEBEBEFF>T</color>; active items get the _nor icon.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DownInsertRow_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        if (ShortCutKey != null)
                        {
                            ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                        }
                    }

                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DownInsertRow_nor");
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
                    // A second enter without an exit first resets through OnExit, then the hover
                    // sprite is set again.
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
                // Pressing shows the pressed background; _isSelected stays set until OnExit.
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

                    // Any exception from the insert is logged and swallowed, so the menu still
                    // closes afterwards.
                    try
                    {
                        FormOperation op = new FormOperation();
                        op.InsertRow(FormInsertDirection.FormInsertDirection_DOWN);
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
