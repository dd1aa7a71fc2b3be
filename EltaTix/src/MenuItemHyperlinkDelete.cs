using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.InputEvent;
using MultiLanguage;
using DG.Tweening;
using PriviZo;
using InputEvent = PriviZo.InputEvent;
using UnityEngine.Events;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.Hyperlink;
using PriviZo.FlyingText3D.ItemText;
using EltaTix.UndoRedoOperations;
using PriviZo.UndoRedo;
using Autofac;

namespace EltaTix
{
    /// <summary>
    /// Builds the context-menu row that removes the hyperlink from one object and records that
    /// removal for undo. Create loads the shared row prefab, sets the localised label, leaves the
    /// shortcut empty and chooses the enabled or disabled icon. Hover and press events swap the row
    /// background. A click closes the menu and clears the link data. For text items, the clear is
    /// wrapped in a start/end text-modify recording over every text being edited; for any other
    /// object, a hyperlink undo operation is added first. The two private helpers hold the start
    /// and end halves of that recording.
    /// </summary>
    class MenuItemHyperlinkDelete : MenuItem
    {
        Text Name = null;
        Text ShortCutKey = null;
        Image BG = null;
        Image Icon = null;
        bool _isSelected = false;
        /// <summary>
        /// The object whose link is removed. Only the one-argument constructor sets it, and OnClick
        /// reads it.
        /// </summary>
        PriviZo.Hyperlink.IHyperlinkInstance HyperlinkItem = null;
        List<Sprite> spList = new List<Sprite>();
        public MenuItemHyperlinkDelete(PriviZo.Hyperlink.IHyperlinkInstance item)
        {
            HyperlinkItem = item;
        }

        public MenuItemHyperlinkDelete()
        {
        }

        public override GameObject Create()   //必须要重载此方法，否则为默认布局
        {
            // Registers only the click, enter and exit handlers; the press handler is not
            // registered here.
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            beg = LoadABResource(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenuItemPrefabWithoutChildMenu");
            if (beg != null)
            {
                Name = beg.transform.Find("Container/Name").GetComponent<Text>();
                if (Name != null)
                {
                    Name.text = MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_CANCELHYPERLINK");
                }
                else if (Name == null)
                {
                    Debug.LogError("##  Cs:MenuItemChangeBackGround ,func:Create() ,error:修改文本失败 obj中的Name为null  ##");
                }

                ShortCutKey = beg.transform.Find("Container/ShortCutKey").GetComponent<Text>();
                if (ShortCutKey != null)
                {
                    ShortCutKey.text = "";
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

                spList = LoadABResourceForPrefabsBGSprite();
                // A disabled row gets the _dis icon and greyed texts, and its handlers never act.
                if (!isActive)
                {
                    if (Name != null)
                    {
                        Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteHyperlink_dis");
                        Name.text = string.Format("<color=#BEBEBEFF>{0}</color>", Name.text);
                        ShortCutKey.text = string.Format("<color=#BEBEBEFF>{0}</color>", ShortCutKey.text);
                    }
                }
                else
                {
                    Icon.sprite = LoadAbresourceForSprite(System.IO.Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "ContextMenu_DeleteHyperlink_nor");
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
                // Hover applies only inside this row's hierarchy. A repeated enter resets through
                // OnExit before the hover sprite is set again.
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
        /// Clears the hover background and flag whatever the target, but only while the row is
        /// hovered.
        /// </summary>
        protected override void OnExit(InputEvent.MouseManager.ResonseInfo eventInfo)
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
        /// Shows the pressed sprite, index 0, for a press inside the row.
        /// </summary>
        protected override void OnDown(InputEvent.MouseManager.ResonseInfo eventinfo)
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
        /// Shows the pressed sprite and closes the context menu, then removes the link along one of
        /// two undo paths.
        /// </summary>
        protected override void OnClick(InputEvent.MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(beg.transform))
                {
                    BG.sprite = spList[0];
                    UIManager.Instance.Close<DlgContextMenu>();

                    // Text items record the change as a snapshot of every text being edited. Other
                    // objects get a dedicated hyperlink operation.
                    if (HyperlinkItem is ItemText)
                    {
                        //追加文字的超链接修改后的操作记录在内容变化的操作中，不需要进行超链接的添加、修改、删除
                        var editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
                        // Recording starts before the link data is cleared, so the start state
                        // still holds the old link.
                        UndoRedoItemTextModify undoRedo = OnStartChangeTextProperty(editItemTexts);
                        
                        HyperlinkItem.SetHyperlinkData(null);

                        // Updates the containers and closes the recording after the clear, so the
                        // end state reflects the removal.
                        OnEndChangeTextProperty(editItemTexts, undoRedo);
                    }
                    else
                    {
                        // The operation is built and added while the old link is still set, and
                        // only then is the link data cleared.
                        UndoRedoHyperlinkAdd undoRedo = new UndoRedoHyperlinkAdd(HyperlinkItem, null);
                        UndoRedoManager.Instance.AddOperation(undoRedo);
                        HyperlinkItem.SetHyperlinkData(null);
                    }


                }
            }
        }

        /// <summary>
        /// Starts a text-modify recording over the given texts and returns it.
        /// OnEndChangeTextProperty must later be called with the same dictionary.
        /// </summary>
        private UndoRedoItemTextModify OnStartChangeTextProperty(Dictionary<BaseInstance, List<ItemText>> editItemTexts)
        {
            UndoRedoItemTextModify undoRedo = new UndoRedoItemTextModify();
            undoRedo.StartRecord(editItemTexts);
            return undoRedo;
        }

        /// <summary>
        /// Updates the text containers and borders first, so EndRecord sees the state after the
        /// update.
        /// </summary>
        private void OnEndChangeTextProperty(Dictionary<BaseInstance, List<ItemText>> editItemTexts, UndoRedoItemTextModify undoRedo)
        {
            DependencyInjection.Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
            // With a null recording the update still runs, but nothing is added to the undo
            // history.
            if (undoRedo != null)
            {
                undoRedo.EndRecord();
                // Only a recording that reports itself valid is added, so an edit with no recorded
                // effect leaves the undo history unchanged.
                if (undoRedo.IsVaild())
                {
                    UndoRedoManager.Instance.AddOperation(undoRedo);
                }
            }
        }
    }
}
