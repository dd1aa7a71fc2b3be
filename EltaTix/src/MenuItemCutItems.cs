/*
 * Builds the Cut entry of the context menu for the current item selection; clicking it calls the
 * clipboard singleton's item cut and closes the menu. Create loads the shared item prefab from the
 * StreamingAssets bundle, sets the localized cut label, a Ctrl+X hint and the normal or disabled
 * icon. It also caches the Text and Image parts and the background sprite list in fields, so the
 * enter, exit and down handlers can swap the BG sprite afterwards. _isSelected records whether the
 * hover sprite is currently shown.
 */
using System.Collections.Generic;
using System.IO;
using MultiLanguage;
using PriviZo.InputEvent;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    class MenuItemCutItems : MenuItem
    {
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;
        private bool _isSelected = false;
        List<Sprite> spList = new List<Sprite>();

        public override GameObject Create()
        {
            // The four base-class calls run on every Create, before beg is assigned.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            beg = LoadABResource(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab")
                , "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_CUT");
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // The hint is a fixed literal, not a localized string, unlike the label above.
                    ShortCutKey.text = "Ctrl+X";
                }
                else if (Name == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }

                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                //换面板背景
                spList = LoadABResourceForPrefabsBGSprite();

                // isActive fixes the whole look here: disabled icon and grey text when false,
                // normal icon when true. Every handler below also does nothing while it is false.
                if (!isActive)  //如果不能操作当前选中的控件
                {
                    if (Name != null)
                    {

                        Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath,
                            "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Cut_dis");


                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);

                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath,
                        "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_Cut_nor");
                }

            }
            else if (beg == null)
            {
                LogHelper.Log("##  Cs:MenuItemCut ,func:Create() ,error: obj为null  ##");
            }
            return beg;
        }
        /// <summary>
        /// IsChildOf also accepts beg itself. If the item is already selected, OnExit resets it
        /// first, so a repeated enter ends in the same state: selected, showing the sprite at index
        /// 1.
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
        /// The target is not checked; any exit while selected clears the background sprite and the
        /// flag.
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
        /// <summary>
        /// The pressed sprite stays until an exit while selected clears it or a new enter replaces
        /// it.
        /// </summary>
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
        /// CutItems takes no arguments; the menu is closed right after the cut, and only for a
        /// click inside this item.
        /// </summary>
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    ClipboardCopy.Instance.CutItems();
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
