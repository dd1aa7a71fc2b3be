/*
 * Builds the context-menu entry that, when clicked, switches the main dialog to the animation menu
 * bar and closes the context menu. Create loads the shared item prefab from an asset bundle under
 * StreamingAssets, fills its label and icon, and caches the Text and Image parts in fields. The
 * enter, exit and down handlers only swap the BG sprite between hover, pressed and none, using the
 * sprite list loaded in Create. Create must therefore run before any handler, since every handler
 * reads beg, BG or spList.
 */
using System.Collections.Generic;
using System.IO;
using MultiLanguage;
using PriviZo.InputEvent;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    class MenuItemCustomAnimation : MenuItem
    {

        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;
        private bool _isSelected = false;
        List<Sprite> spList = new List<Sprite>();
        public override GameObject Create()
        {
            // When the module manager reports this entry as disabled, Create returns null before
            // any base hook runs or the prefab loads, so callers get the same null as on a failed
            // load.
            if (!ModuleUIManager.Instance.IsItemActive("MenuItemCustomAnimation"))
            {
                LogHelper.Log("##  Cs: MenuItemCustomAnimation 动画入口已禁用  ##");
                return null;
            }

            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();
            //利用LoadABResource加载 上下文菜单的项 
            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab")
                , "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    // The label is looked up by string ID in the multi-language manager, so its
                    // language is the one current when Create runs.
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_CUSTOMANIMATION");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCustomAnimation ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // This entry has no shortcut, so the hint text is cleared instead of keeping
                    // the prefab's own text.
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCustomAnimation ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCustomAnimation ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCustomAnimation ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                //换面板背景
                spList = LoadABResourceForPrefabsBGSprite();

                if (!isActive)  //如果不能操作当前选中的控件
                {
                    if (Name != null)
                    {

                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_CustomAnimation_dis");


                        // Wraps the label already set above in a Unity rich-text grey color tag,
                        // so it must run after the localized text is assigned.
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);

                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_CustomAnimation_nor");
                }

            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemCustomAnimation ,func:Create() ,error: obj为null  ##");
            }

            return beg;
        }
        /// <summary>
        /// Transform.IsChildOf is also true for beg itself, so the item root or any child counts. A
        /// repeated enter while selected runs OnExit first, then sets the hover sprite again.
        /// </summary>
        protected override void OnEnter(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }
                    _isSelected = true;

                    BG.sprite = spList[1];
                }
            }

        }

        /// <summary>
        /// The event target is not checked, so any exit while selected removes the background
        /// sprite and clears the flag.
        /// </summary>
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
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                }
            }
        }
        /// <summary>
        /// Shows the pressed sprite and switches the menu bar only if the main dialog exists, then
        /// closes the context menu either way.
        /// </summary>
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                    DlgMain main = UIManager.Instance.GetExistDlg<DlgMain>();
                    if (main != null)
                        main.OnSwitchToMenuBar(typeof(AnimationMenuBar));
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
