/*
 * Turns the narrow note panel's text field into a focus target. A press selects the field. While
 * it is focused, each frame registers undo and redo shortcuts, copies the caret and text offset
 * into the narrow panel, clears the scene selection and turns off 3D text input. Every left mouse
 * press is checked: it keeps or ends the narrow note's entered state, or, when focus has just
 * moved from this box to the main dialog, schedules a delayed restore that rebuilds the note text
 * from the current page and reactivates the field. A file switch, a file close or the minimize
 * button sets _isSwitchFile, which makes the pending restore skip. Init sets the static instance,
 * and the focus checks compare against it.
 */
using BasicOperation;
using Autofac;
using Autofac.Core;
using PriviZo;
using PriviZo.DataProvider;
using PriviZo.InputEvent;
using PriviZo.Statistic;
using PriviZo.UndoRedo;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 备注输入框焦点
    /// </summary>
    public class NoteNarrowInputTextFocus : DlgModelBase,
          IPointerDownHandler,
          IScrollHandler,
          IPointerEnterHandler,
          IPointerExitHandler
    {
        /// <summary>
        /// Same focus logic as NoteInputTextFocus, applied to the narrow note panel.
        /// </summary>
        private static NoteNarrowInputTextFocus instance = null;
        /// <summary>
        /// Placeholder label found under the input field in Init; Update disables it once the field
        /// is focused, and nothing in this class enables it again.
        /// </summary>
        private TextMeshProUGUI _placeHolder;
        private TMP_InputField _inputText;
        /// <summary>
        /// Set in OnPointerEnter and dequeued by both OnPointerExit and LostFocus, so the same
        /// style that was pushed is the one removed.
        /// </summary>
        private CursorSystem.CursorStyle _curStyle;
        /// <summary>
        /// Handle of the pending delayed restore, kept so a later click can stop it before
        /// scheduling a new one.
        /// </summary>
        private ND3DPPTCommon.Task _task;
        /// <summary>
        /// Focus target that held focus before the latest focus change seen while the narrow panel
        /// was shown. A restore is scheduled only when this equals the instance, and a skipped
        /// restore resets it to null.
        /// </summary>
        private IFocusable focusable;

        /// <summary>
        /// 是否是切换文件
        /// </summary>
        private bool _isSwitchFile;

        /// <summary>
        /// 备注输入框焦点初始化
        /// </summary>
        /// <param name="inputText"></param>
        public void Init(TMP_InputField inputText)
        {
            // Overwritten on every call, so the last box initialized is the one the focus checks
            // compare against, even when inputText is null.
            instance = this;
            if (inputText != null)
            {
                _inputText = inputText;
                // Throws if the field lacks a Text Area/Placeholder child with a TextMeshProUGUI;
                // Update assumes _placeHolder is set whenever _inputText is.
                _placeHolder = _inputText.transform.Find("Text Area/Placeholder").GetComponent<TextMeshProUGUI>();
            }
            // Starts true so the first delayed restore after Init is skipped and only resets the
            // flag and previous focus.
            _isSwitchFile = true;
        }

        /// <summary>
        /// 注册
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            FocusControl.Instance.OnFocusChanged += OnFocusChanged;
            // Listens to every left mouse press in the app, not only presses on this box, so
            // clicks elsewhere can end the narrow note's entered state.
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseDown, EMouseKey.MouseLeft, OnMouseLeftClickDown, false);
            GalroRo.FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            GalroRo.FileManager.Instance.OnFileCloseCompeleted += Instance_OnFileCloseCompeleted;
            // Minimizing the note panel marks a switch, so a pending restore does not write into
            // the panel being hidden.
            NoteModel.NotePanel.OnBtnMinClickEvent += EnterNoteNarrowPanel;
        }

        /// <summary>
        /// 反注册
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            FocusControl.Instance.OnFocusChanged -= OnFocusChanged;
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseDown, EMouseKey.MouseLeft, OnMouseLeftClickDown);
            GalroRo.FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            GalroRo.FileManager.Instance.OnFileCloseCompeleted -= Instance_OnFileCloseCompeleted;
            NoteModel.NotePanel.OnBtnMinClickEvent -= EnterNoteNarrowPanel;
        }

        /// <summary>
        /// 丢失焦点
        /// </summary>
        public override void LostFocus()
        {
            base.LostFocus();
            // Undoes the registration that Update repeats each frame, so undo and redo shortcuts
            // stop reaching this box once focus leaves.
            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(OnKeyboardEventListener);
            // Drops the text cursor on focus loss as well, because the pointer may still be over
            // the box and no exit event will come.
            CursorSystem.CursorManager.Dequeue(this._curStyle);
        }

        /// <summary>
        /// 监听快捷键事件
        /// </summary>
        /// <param name="eventinfo"></param>
        private void OnKeyboardEventListener(ShortcutKeysResonseinfo eventinfo)
        {
            if (eventinfo == null) return;
            // Undo is tested first, so a key event that matches both Undo and Redo runs only Undo.
            if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Undo, eventinfo))//撤销
            {
                UndoRedoManager.Instance.Undo();
            }
            else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Redo, eventinfo))//恢复
            {
                UndoRedoManager.Instance.Redo();
            }
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (NoteModel.NotePanel != null)
            {
                // Clicking the narrow box clears the full panel's entered state, the mirror of
                // NoteInputTextFocus.
                NoteModel.NotePanel.IsEnterNote = false;
            }

            if (_inputText != null && !_inputText.isFocused)
            {
                // Selects the field on the press itself when it is not focused yet, so a single
                // click starts editing.
                this._inputText.OnSelect(eventData);
            }
        }

        /// <summary>
        /// 每帧刷新方法
        /// </summary>
        private void Update()
        {
            if (_inputText != null)
            {
                //隐藏占位文本
                if (this._inputText.isFocused && this._placeHolder.enabled)
                {
                    this._placeHolder.enabled = false;
                }
            }

            //监听备注快捷键
            if (_inputText != null && _inputText.isFocused && NoteNarrowModel.NoteNarrowPanel != null)
            {
                // Called every frame while focused; this relies on repeated registration of the
                // same handler being tolerated.
                KeyboardInputControl.Instance.AddResponseKeyboardTarget(OnKeyboardEventListener);

                //取消选中
                NoteNarrowModel.NoteNarrowPanel.CurPos = _inputText.caretPosition;
                // Stores the text scroll offset each frame so the panel can restore the same view
                // after rebuilding the text.
                NoteNarrowModel.NoteNarrowPanel.LastTextPos = _inputText.textComponent.rectTransform.anchoredPosition;
                // Clears the scene item selection so keystrokes in the note do not also act on
                // selected objects.
                Autofac.DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().Select(null);

                //隐藏3D选中文本框光标
                if (Text3DInputUtility.Instance.isFocus)
                {
                    Text3DInputUtility.Instance.DeactivateInput();
                }
            }
        }

        /// <summary>
        /// 获取鼠标滚轮的值
        /// </summary>
        public void OnScroll(PointerEventData eventData)
        {
            if (NoteNarrowModel.NoteNarrowPanel != null)
            {
                // Only the vertical wheel delta is forwarded; the panel applies it to scroll the
                // text.
                NoteNarrowModel.NoteNarrowPanel.ScrollDeltaY = eventData.scrollDelta.y;
            }
        }

        /// <summary>
        /// 鼠标进入事件
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            CursorSystem.CursorInfo cursorInfo = new CursorSystem.CursorInfo();
            cursorInfo.priority = (int)CursorSystem.CursorPriority.CursorPriority_DefaultPriority;
            // Stores the style so the exit and focus-loss paths dequeue exactly what was enqueued
            // here.
            cursorInfo.cursorStyle = this._curStyle = CursorSystem.CursorStyle.CursorStyle_Text;
            CursorSystem.CursorManager.Enqueue(cursorInfo);
        }

        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            CursorSystem.CursorManager.Dequeue(this._curStyle);
        }

        /// <summary>
        /// 判断是否点击UI
        /// </summary>
        private IEnumerator IsClickUI()
        {
            // Waits 0.1 s so focus changes caused by the same click settle first. A switch, close
            // or minimize during the wait sets _isSwitchFile and cancels the rebuild.
            yield return new WaitForSeconds(0.1f);

            if (!_isSwitchFile)
            {
                // With no current file or page the text is not rebuilt, but the field is still
                // activated below.
                if (GalroRo.FileManager.Instance.CurrentFile != null && GalroRo.FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    NoteNarrowModel.NoteNarrowPanel.noteHelper.CreateNoteText(
                        GalroRo.FileManager.Instance.CurrentFile.CurrentPage.NoteContent);
                }

                NoteNarrowModel.NoteNarrowPanel.ActivateInputField();

                this._isSwitchFile = false;
            }
            else
            {
                // On a skipped restore the flag is cleared so the next scheduled restore can run.
                // Clearing focusable means no further restore is scheduled until focus leaves this
                // box again.
                this._isSwitchFile = false;
                this.focusable = null;
            }
        }

        /// <summary>
        /// 当前焦点改变时
        /// </summary>
        private void OnFocusChanged(object sender, UIFocusChangedEventArgs e)
        {
            // Guarded so that a null panel or root during a focus change is only logged, not
            // thrown.
            try
            {
                if (NoteNarrowModel.NoteNarrowPanel.Root != null)
                {
                    // Previous focus is tracked only while the narrow panel is shown, so changes
                    // made while it is hidden leave the last value in place.
                    if (NoteNarrowModel.NoteNarrowPanel.Root.gameObject.activeSelf)
                    {
                        // Always records the previous focus; there is no redirect to the app as in
                        // the full panel.
                        this.focusable = e.PreFocus;
                    }
                }

            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        /// <summary>
        /// 鼠标左键点击
        /// </summary>
        private void OnMouseLeftClickDown(MouseManager.ResonseInfo eventinfo)
        {
            // A null root skips this check and the click is still handled; only an inactive root
            // stops it.
            if (NoteNarrowModel.NoteNarrowPanel.Root != null)
            {
                if (!NoteNarrowModel.NoteNarrowPanel.Root.gameObject.activeSelf)
                {
                    return;
                }
            }

            if (eventinfo.objTarget != null)
            {
                //不取消
                if (eventinfo.objTarget.transform.parent != null)
                {
                    // A click on an object whose parent has a NoteTogListener ends the entered
                    // state and returns before any restore logic.
                    if (eventinfo.objTarget.transform.parent.GetComponent<NoteTogListener>() != null)
                    {
                        NoteNarrowModel.NoteNarrowPanel.IsEnterNoteNarrow = false;
                        NoteNarrowModel.OnNoteTextChange?.Invoke();
                        return;
                    }
                }

                // A click while this box holds focus keeps the narrow note entered and notifies
                // listeners of the text change.
                if (FocusControl.Instance.CurrentFocus == instance)
                {
                    NoteNarrowModel.NoteNarrowPanel.IsEnterNoteNarrow = true;
                    NoteNarrowModel.OnNoteTextChange?.Invoke();
                }
                //当前焦点是主页面焦点和文件列表焦点,不销毁
                else if (FocusControl.Instance.CurrentFocus == UIManager.Instance.GetExistDlg<DlgMain>() && focusable == instance)
                {
                    // Reached when focus is on the main dialog and the previous focus was this
                    // box, meaning the click has just moved focus away from it. A pending restore
                    // is stopped first so only the latest one runs.
                    if (this._task != null)
                    {
                        this._task.Stop();
                    }

                    // _isSwitchFile is not cleared before scheduling. If Init, a file switch, a
                    // close or a minimize has set it, this restore is skipped and only resets the
                    // flag and focusable.
                    this._task = ND3DPPTCommon.Task.CreateTask(IsClickUI(), true);
                }
                else
                {
                    // Any other focus state ends the entered state.
                    NoteNarrowModel.NoteNarrowPanel.IsEnterNoteNarrow = false;
                    NoteNarrowModel.OnNoteTextChange?.Invoke();
                }
            }
            else
            {
                // A press that hits no target object also ends the entered state.
                NoteNarrowModel.NoteNarrowPanel.IsEnterNoteNarrow = false;
                NoteNarrowModel.OnNoteTextChange?.Invoke();
            }
        }

        /// <summary>
        /// 切换文件
        /// </summary>
        private void Instance_OnFileSwitchCompeleted(object sender, GalroRo.FileSwitchEventArgs e)
        {
            if (NoteNarrowModel.NoteNarrowPanel.Root != null)
            {
                if (NoteNarrowModel.NoteNarrowPanel.Root.gameObject.activeSelf)
                {
                    // Blocks a pending restore so the previous file's note text is not written
                    // after the switch.
                    _isSwitchFile = true;

                    if (FocusControl.Instance.CurrentFocus == instance)
                    {
                        // Takes focus away so the box stops editing text that belongs to the
                        // previous file.
                        FocusControl.Instance.SetFocus(AppManager.Instance);
                    }
                }
            }
        }

        /// <summary>
        /// 点击文件列表关闭按钮
        /// </summary>
        private void Instance_OnFileCloseCompeleted(object sender, GalroRo.FileCloseEventArgs e)
        {
            if (NoteNarrowModel.NoteNarrowPanel.Root != null)
            {
                if (NoteNarrowModel.NoteNarrowPanel.Root.gameObject.activeSelf)
                {
                    // Closing a file also blocks the pending restore, since the current page may
                    // be gone.
                    _isSwitchFile = true;
                    //取消字体高亮
                    NoteNarrowModel.NoteNarrowPanel.IsEnterNoteNarrow = false;
                    // Listeners are notified after the entered state is cleared so highlighting on
                    // the note text is dropped.
                    NoteNarrowModel.OnNoteTextChange?.Invoke();
                }
            }
        }

        /// <summary>
        /// Handler for the minimize button; the note data is not used.
        /// </summary>
        private void EnterNoteNarrowPanel(NoteData data)
        {
            // Since scheduling does not clear the flag, this also causes the first restore
            // scheduled after minimizing to skip and reset focusable.
            _isSwitchFile = true;
        }
    }
}
