/*
 * Context-menu dialog that builds rows from a list of MenuElement objects, parents them under its
 * own transform and places itself near the mouse or a given UI element. CreateMenu filters
 * elements through IsElementActive, which maps element types to feature keys checked with
 * ModuleUIManager, and then calls the private SetPosition to keep the menu on screen. While
 * entered it is registered as a modal and closes on any PPT state transition; while focused it
 * receives keyboard events and closes on the Esc or EndShow shortcut, depending on the current
 * state. OnExit undoes these subscriptions and tears down each element's mouse listener.
 */
using System;
using System.Collections.Generic;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PriviZo.InputEvent;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgcontextmenu.ab", Single = true)]
    internal class DlgContextMenu : DlgModelBase, IModal
    {
        /// <summary>
        /// Elements of the current menu; CreateMenu replaces it with the caller's list, and OnExit
        /// walks it to remove mouse listeners.
        /// </summary>
        private List<MenuElement> elementList = new List<MenuElement>();

        protected override void OnEnter()
        {
            base.OnEnter();
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
            IsAutoClose = true;
            RegisterModal();
        }

        protected override void OnExit()
        {
            base.OnExit();
            // The handler must be removed here, otherwise the PPTStateManager instance keeps a
            // reference and would call Close on this dialog after it has exited.
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
            if (elementList != null)
            {
                for (int i = 0; i < elementList.Count; i++)
                {
                    // Every element of the last built list gets this call, including inactive ones
                    // that were skipped and never created.
                    elementList[i].DestoryMouseListener();
                }
            }
            else
            {
                LogHelper.Log("##  Cs: DlgContextMenu ,func: OnExit ,Error: elementList is null  ##", LogHelper.LogType.Editor);
            }
            AssetUnloadHelper.UnloadUnusedAssets();
            UnregisterModal();
        }

        public void CreateMenu(List<MenuElement> list)
        {
            // A null or empty list only logs and leaves existing rows in place, but SetPosition
            // still runs.
            if (list != null && list.Count > 0)
            {
                ClearMenu();
                // The caller's list is kept by reference and edited in place below when split
                // lines are removed.
                elementList = list;
                for (int i = 0; i < list.Count; i++)
                {
                    if (IsElementActive(list[i]) == false)
                    {
                        // First element hidden: the split line right after it is dropped, e.g.
                        // [A(off), Line, B] becomes [A, B] and only B is built.
                        if ((i == 0) && (list.Count > 1))
                        {
                            if (list[i + 1] is MenuItemSplitLine)
                            {
                                list.RemoveAt(i + 1);
                            }
                        }
                        else if ((i > 0) && (i < (list.Count - 1)))
                        {
                            // Hidden element between two split lines: the second one is removed,
                            // e.g. [A, Line, B(off), Line, C] becomes [A, Line, B, C], so A and C
                            // are separated by a single line.
                            if ((list[i - 1] is MenuItemSplitLine) && (list[i + 1] is MenuItemSplitLine))
                            {
                                list.RemoveAt(i + 1);
                            }
                        }
                        else if (i == list.Count)
                        {
                            if (list[i - 1] is MenuItemSplitLine)
                            {
                                list.RemoveAt(i - 1);
                            }
                        }

                        // Hidden elements stay in the list but get no GameObject.
                        continue;
                    }

                    GameObject obj = list[i].Create();
                    if (obj != null)
                    {
                        // SetParent keeps the world transform by default, so local position and
                        // scale are reset afterwards.
                        obj.transform.SetParent(transform);

                        obj.transform.localPosition = Vector3.zero;
                        obj.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        LogHelper.Log("##  Cs: DlgContextMenu ,func: CreateMenu ,Error: gameobject is null  ##", LogHelper.LogType.Editor);
                    }
                }
            }
            else
            {
                LogHelper.Log("##  Cs: DlgContextMenu ,func: CreateMenu ,Error: list is null  ##", LogHelper.LogType.Editor);
            }

            // Positioning comes after building because the private SetPosition measures the size
            // of the rows just created.
            SetPosition();
        }

        private bool IsElementActive(MenuElement element)
        {
            // Maps an element's concrete type to a feature key queried with
            // ModuleUIManager.IsItemActive; several types can share one key.
            if (element is MenuItemChartSetting)
            {
                return ModuleUIManager.Instance.IsItemActive("MenuItemChartSetting");
            }
            else if (element is MenuItemCustomAnimation)
            {
                return ModuleUIManager.Instance.IsItemActive("MenuItemCustomAnimation");
            }
            else if (element is MenuItemPrefabWithoutChildMenu)
            {
                // A MenuItemPrefabWithoutChildMenu whose name lacks "文字" falls through the later
                // checks, matches none and is shown.
                if (((MenuItemPrefabWithoutChildMenu)element).MenuItemName.Contains("文字"))
                    return ModuleUIManager.Instance.IsItemActive("MenuItemPrefabWithoutChildMenu_Text");
            }

            if (element is MenuItemInsertFormCell || element is MenuItemDeleteFormRow
                                                  || element is MenuItemDeleteFormColumn
                                                  || element is MenuItemDeleteForm
                                                  || element is MenuItemFormSetting)
            {
                return ModuleUIManager.Instance.IsItemActive("MenuItem_Form");
            }
            else if (element is MenuItemOnTransition)
            {
                return ModuleUIManager.Instance.IsItemActive("MenuItemOnTransition");
            }
            else if (element is MenuItemShapeFormat)
            {

                return ModuleUIManager.Instance.IsItemActive("MenuItem_Shape");
            }
            else if (element is MenuItemHyperlink)
            {
                return ModuleUIManager.Instance.IsItemActive("MenuItemHyperlink");
            }
            else if (element is MenuItemHyperlinkCopy)
            {

                return ModuleUIManager.Instance.IsItemActive("MenuItemHyperlinkCopy");
            }
            else if (element is MenuItemHyperlinkDelete)
            {

                return ModuleUIManager.Instance.IsItemActive("MenuItemHyperlinkDelete");
            }
            else if (element is MenuItemHyperlinkOpen)
            {

                return ModuleUIManager.Instance.IsItemActive("MenuItemHyperlinkOpen");
            }
            else if (element is MenuItemImageBorder)
            {

                return ModuleUIManager.Instance.IsItemActive("MenuItemImageBorder");

            }
            else if (element is MenuItemSetVideoStyle)
            {

                return ModuleUIManager.Instance.IsItemActive("MenuItemSetVideoStyle");

            }
            else if (element is MenuItemReplaceToVideo)
            {

                return ModuleUIManager.Instance.IsItemActive("MenuItemReplaceToVideo");

            }
            else if (element is MenuItemReplaceToImage)
            {

                return ModuleUIManager.Instance.IsItemActive("MenuItemReplaceToImage");

            }
            else if (element is MenuItemPhotoWallSetting)
            {

                return ModuleUIManager.Instance.IsItemActive("MenuItemPhotoWallSetting");

            }
            else if (element is MenuItemCopyAndPasteItems || element is MenuItemCopyForm || element is MenuItemCopyItems
                     || element is MenuItemCopyPages || element is MenuItemCopyText)
            {
                // All five copy variants share the MenuItemCopy key, as the cut and paste groups
                // below share theirs.
                return ModuleUIManager.Instance.IsItemActive("MenuItemCopy");
            }
            else if (element is MenuItemCutForm || element is MenuItemCutItems || element is MenuItemCutPages ||
                     element is MenuItemCutText)
            {
                return ModuleUIManager.Instance.IsItemActive("MenuItemCut");
            }
            else if (element is MenuItemPasteItems || element is MenuItemPastePages || element is MenuItemPasteText)
            {
                return ModuleUIManager.Instance.IsItemActive("MenuItemPaste");
            }
            // Default for every type not listed above.
            return true;
        }

        public void ClearMenu()
        {
            if (elementList != null)
            {
                elementList.Clear();
            }
            Transform tran = this.transform;
            // Children are destroyed from the last index down so removal does not shift the ones
            // still to visit; DestroyImmediate removes them at once, whereas a deferred Destroy
            // would leave them counted by the layout rebuild in the next CreateMenu.
            for (int i = tran.childCount - 1; i >= 0; i--)
            {
                GameObject.DestroyImmediate(tran.GetChild(i).gameObject);
            }
        }

        public void SetPosition(Vector3 position)
        {
            (transform as RectTransform).anchoredPosition3D = position;
        }

        public void SetPosition(Transform trans)
        {
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so vec[3] is
            // the target's bottom-right corner.
            Vector3[] vec = new Vector3[4];
            (trans as RectTransform).GetWorldCorners(vec);
            Vector2 vec2 = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, vec[3]);
            // The menu's width is subtracted from the corner's screen x, e.g. corner at x=500 and
            // menu width 120 give 380; the screen point is then used unchanged as the anchored
            // position.
            vec2.x = vec2.x - (transform as RectTransform).rect.width;
            SetPosition(vec2);
        }

        public void SetPositionForMenuBar(Transform trans)
        {
            if (trans != null && trans is RectTransform)
            {
                RectTransform rectTrans = trans as RectTransform;

                Vector3[] vec = new Vector3[4];
                rectTrans.GetWorldCorners(vec);
                Vector2 vec2 = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, vec[3]);
                // Offsets scale with the target's size: a 100x40 target whose bottom-right is at
                // screen (500, 300) puts the menu at (330, 266) after flooring.
                vec2.x = vec2.x - 1.7f * rectTrans.rect.width;
                vec2.y = vec2.y - 0.85f * rectTrans.rect.height;
                vec2.x = Mathf.FloorToInt(vec2.x);
                vec2.y = Mathf.FloorToInt(vec2.y);
                SetPosition(vec2);
            }

        }


        public void SetAutoClose(bool isAutoClose)
        {
            this.IsAutoClose = isAutoClose;
        }

        private void SetPosition()
        {
            RectTransform rtf = transform as RectTransform;
            // The layout is rebuilt first so rect width and height reflect the rows just created.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rtf);
            float widthRtf = rtf.rect.width;
            float heightRtf = rtf.rect.height;
            Vector3 vPosition = Input.mousePosition;
            // If the menu would cross the right edge it opens to the left of the cursor, and a
            // cursor at or beyond the edge pins it flush right; e.g. screen 1920, width 200,
            // cursor x 1800 give x 1600.
            if (vPosition.x + widthRtf > Screen.width)
            {
                //判定右键处 是否大于屏幕边缘
                if (vPosition.x < Screen.width)
                {
                    vPosition.x = vPosition.x - widthRtf;
                }
                else
                {
                    vPosition.x = Screen.width - widthRtf;
                }
            }
            //上边缘判定
            if (vPosition.y < heightRtf)
            {
                // Near the bottom y is raised by the menu's height, e.g. height 300 and cursor y
                // 100 give 400; a cursor at or below zero sets y to the height.
                if (vPosition.y > 0)
                {
                    vPosition.y += heightRtf;
                }
                else
                {
                    vPosition.y = heightRtf;
                }
            }
            // Final clamps keep x non-negative and y no greater than the screen height.
            if (vPosition.x < 0)
            {
                vPosition.x = 0;
            }
            if (vPosition.y > Screen.height)
            {
                vPosition.y = Screen.height;
            }
            //处理坐标数据
            vPosition.x = Mathf.RoundToInt(vPosition.x);
            vPosition.y = Mathf.RoundToInt(vPosition.y);
            //附加位置属性
            rtf.anchoredPosition3D = vPosition;
        }
        public override void GotFocus()
        {
            base.GotFocus();
            // Keyboard events reach OnKeyboardEventListener only while the dialog has focus;
            // LostFocus removes the registration.
            KeyboardInputControl.Instance.AddResponseKeyboardTarget(this.gameObject, OnKeyboardEventListener);
        }
        public override void LostFocus()
        {
            base.LostFocus();
            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(this.gameObject);
        }

        private void OnKeyboardEventListener(KeyboardManager.ResonseInfo eventinfo)//按键盘回调
        {
            if (eventinfo != null)
            {
                // In DemoState the Esc shortcut closes the menu, in EditState the EndShow shortcut
                // does; other states ignore keys.
                switch (PPTStateManager.Instance.CurState)
                {
                    case FSMStateEnum.DemoState:
                        {
                            if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Esc, eventinfo))
                            {
                                UIManager.Instance.Close(this);
                            }
                            break;
                        }
                    case FSMStateEnum.EditState:
                        {
                            if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.EndShow, eventinfo))
                            {
                                UIManager.Instance.Close(this);
                            }
                            break;
                        }
                }
            }
        }

        private void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
            // Any state transition closes the menu, whatever the sender or event arguments.
            UIManager.Instance.Close(this);
        }

        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
    }
}
