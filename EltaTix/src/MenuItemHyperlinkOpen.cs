/*
 * Builds the context-menu entry that opens the hyperlink of a given item. The constructor keeps
 * the item and initializes the hyperlink module. Create loads the shared prefab from an asset
 * bundle, sets the localized label with no shortcut, and picks the active or disabled icon, along
 * with the hover and press background sprites. On click the menu closes. Form components and 3D
 * text items run their own HyperlinkInvoke. Any other item has its hyperlink data passed to the
 * module. The exception is in the editor, where open-file links to .pptx or .3dpx files go to
 * OpenFile.Open instead.
 */
using System.Collections.Generic;
using PriviZo;
using InputEvent = PriviZo.InputEvent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Form = PriviZo.Form;
using Hyperlink = PriviZo.Hyperlink;

namespace EltaTix
{
    class MenuItemHyperlinkOpen : MenuItem
    {
        UnityEngine.UI.Text Name = null;
        UnityEngine.UI.Text ShortCutKey = null;
        UnityEngine.UI.Image BG = null;
        UnityEngine.UI.Image Icon = null;

        bool _isSelected = false;

        /// <summary>
        /// The item whose link is opened; its concrete type decides how the click handler invokes
        /// it.
        /// </summary>
        Hyperlink.IHyperlinkInstance HyperlinkItem = null;
        #region ABResource
        List<Sprite> spList = new List<Sprite>();
        #endregion
        /// <summary>
        /// 设置数据并实例化一个模板obj
        /// </summary>
        /// <param name="item"></param>
        public MenuItemHyperlinkOpen(Hyperlink.IHyperlinkInstance item)
        {
            // Keeps the target and readies the hyperlink module before any click can reach
            // InvokeHyperlink.
            HyperlinkItem = item;
            Hyperlink.HyperlinkModule.Instance.Initialize();
        }

        /// <summary>
        /// Private, so every instance from outside the class must be given a hyperlink item.
        /// </summary>
        private MenuItemHyperlinkOpen()
        { }
        /// <summary>
        /// 返回一个列表项，并对该项的引用通过监听函数进行赋值
        /// </summary>
        /// <returns></returns>

        public override GameObject Create()
        {
            // Only OnMouseClick, OnMouseEnter and OnmouseExit are called here, not OnMouseDown.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            // If the prefab fails to load, beg stays null; the error is logged and null is
            // returned.
            beg = LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_OPENHYPERLINK");
                }
                else if (Name == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    // This entry shows no shortcut text.
                    ShortCutKey.text = string.Empty;
                }
                else if (Name == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:修改文本失败 obj中的ShortCutKey为null  ##");
                }

                Icon = beg.transform.Find("Container/Icon").GetComponent<Image>();
                if (Icon == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:获取背景 obj中的Icon为null  ##");
                }
                BG = beg.transform.Find("BG").GetComponent<Image>();
                if (BG == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:获取背景 obj中的BG为null  ##");
                }
                // Loaded before the handlers use spList[0] and spList[1].
                spList = LoadABResourceForPrefabsBGSprite();
                if (!isActive)
                {
                    if (Name != null)
                    {
                        // 状态为没激活
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_OpenHyperlink_dis");
                        // The disabled look is rich-text grey around the localized label.
                        Name.text = $"<color=#BEBEBEFF>{Name.text}</color>";
                        ShortCutKey.text = $"<color=#BEBEBEFF>{ShortCutKey.text}</color>";

                    }
                }
                else 
                {
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_OpenHyperlink_nor");

                }

            }
            else if (beg == null)
            {
                Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error: obj为null  ##");
            }

            return beg;

        }

        protected override void OnEnter(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                // Only events targeting this item's object or its children highlight it.
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // A repeated enter resets through OnExit before marking the item selected
                    // again.
                    if (_isSelected)
                    {
                        OnExit(eventInfo);
                    }
                    _isSelected = true;
                    BG.sprite = spList[1];
                }
            }
        }

        protected override void OnExit(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (_isSelected)
                {
                    // Clears the highlight only when selected, so repeated exits do nothing.
                    BG.sprite = null;
                    _isSelected = false;
                }
            }
        }

        protected override void OnDown(InputEvent.MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // Shows the pressed background, index 0.
                    BG.sprite = spList[0];
                }
            }
        }

        protected override void OnClick(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    // The menu is closed before the link is followed, and the background is then
                    // set to its pressed sprite.
                    UIManager.Instance.Close<DlgContextMenu>();
                    BG.sprite = spList[0];
                    // Form components and 3D text items handle their own link through
                    // HyperlinkInvoke(true); every other type goes through the hyperlink data path
                    // below.
                    if (HyperlinkItem is Form.ItemFormComp)
                    {
                        (HyperlinkItem as Form.ItemFormComp).HyperlinkInvoke(true);
                    }
                    else if (HyperlinkItem is PriviZo.FlyingText3D.ItemText.ItemText)
                    {
                        (HyperlinkItem as PriviZo.FlyingText3D.ItemText.ItemText).HyperlinkInvoke(true);
                    }
                    else
                    {
                        // A null result means the item has no link, and the click does nothing
                        // more.
                        var data = HyperlinkItem.GetHyperlinkData();

                        if (data != null)
                        {
                            bool canInvoke = true;

                            // The extension check runs only inside the editor; in a built player
                            // canInvoke stays true and the module always handles the link.
                            if (Application.isEditor)
                            {
                                //打开文件
                                if (data is Hyperlink.HyperlinkOpenFileData)
                                {
                                    var filePath = (data as Hyperlink.HyperlinkOpenFileData).FilePath;

                                    if (!string.IsNullOrEmpty(filePath))
                                    {
                                        var fileExtension = System.IO.Path.GetExtension(filePath);

                                        // The comparison ignores case, so "Deck.PPTX" gives
                                        // ".PPTX" and matches. A path with no extension yields an
                                        // empty string, which matches neither.
                                        if (".pptx".Equals(fileExtension, System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            canInvoke = false;
                                        }
                                        else if (fileExtension.Equals(".3dpx", System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            canInvoke = false;
                                        }

                                        // A matched .pptx or .3dpx file is opened with
                                        // OpenFile.Open, and the module call is skipped.
                                        if (!canInvoke)
                                        {
                                            OpenFile.Open(filePath);
                                        }
                                    }
                                }
                            }

                            if (canInvoke)
                            {
                                // The data is fetched again from the item here, not reused from
                                // the earlier call.
                                Hyperlink.HyperlinkModule.Instance.InvokeHyperlink(HyperlinkItem.GetHyperlinkData());
                            }
                        }
                    }
                }
            }

        }
    }
}
