/*
 * Handles focus, cursor and undo/redo shortcuts for the note text input, and decides when note
 * editing ends or is restored after a click. Init stores the TMP_InputField and its placeholder
 * and publishes the static Instance; OnEnter and OnExit add and remove handlers for focus changes,
 * left mouse down, and file switch or close. Each left click sets NotePanel.IsEnterNote and raises
 * OnNoteTextChange. The exception is when DlgMain holds focus and the last focus change came from
 * this input: then a delayed task re-creates the page's note text and reactivates the field. A
 * file switch or close sets _isSwitchFile, which makes that pending restore skip.
 */
using Autofac;
using BasicOperation;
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
    public class NoteInputTextFocus : DlgModelBase,
          IPointerDownHandler,
          IPointerEnterHandler,
          IPointerExitHandler
    {
        private static NoteInputTextFocus instance = null;
        private TextMeshProUGUI _placeHolder;
        private TMP_InputField _inputText;
        /// <summary>
        /// Holds the cursor style enqueued on pointer enter. The same value is dequeued on pointer
        /// exit and when focus is lost.
        /// </summary>
        private CursorSystem.CursorStyle _curStyle;
        /// <summary>
        /// Holds the pending delayed restore from IsClickUI. A later qualifying click stops it
        /// before scheduling a new one.
        /// </summary>
        private ND3DPPTCommon.Task _task;
        /// <summary>
        /// Holds the previous focus holder recorded by OnFocusChanged. It is read there and in
        /// OnMouseLeftClickDown to tell where focus came from.
        /// </summary>
        private IFocusable focusable;

        /// <summary>
        /// 是否是切换文件
        /// </summary>
        private bool _isSwitchFile;


        /// <summary>
        /// 备注输入框焦点脚本
        /// </summary>
        public static NoteInputTextFocus Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 备注输入框焦点初始化
        /// </summary>
        /// <param name="inputText"></param>
        public void Init(TMP_InputField inputText)
        {
            instance = this;
            // With a null inputText the fields stay unset, and Update and OnPointerDown then do
            // nothing for the input.
            if (inputText != null)
            {
                this._inputText = inputText;
                // Expects a Placeholder under Text Area. Update reads _placeHolder whenever
                // _inputText is set.
                this._placeHolder = this._inputText.transform.Find("Text Area/Placeholder").GetComponent<TextMeshProUGUI>();
            }
        }

        /// <summary>
        /// 注册
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            FocusControl.Instance.OnFocusChanged += OnFocusChanged;
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseDown, EMouseKey.MouseLeft, OnMouseLeftClickDown, false);
            GalroRo.FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            GalroRo.FileManager.Instance.OnFileCloseCompeleted += Instance_OnFileCloseCompeleted;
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
        }

        /// <summary>
        /// 丢失焦点
        /// </summary>
        public override void LostFocus()
        {
            base.LostFocus();
            // Removes the keyboard target that Update adds while the field is focused, so the undo
            // and redo shortcuts stop reaching this handler.
            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(OnKeyboardEventListener);
            CursorSystem.CursorManager.Dequeue(this._curStyle);
        }

        /// <summary>
        /// 监听快捷键事件
        /// </summary>
        /// <param name="eventinfo"></param>
        private void OnKeyboardEventListener(ShortcutKeysResonseinfo eventinfo)
        {
            // Undo is checked first, so a key event that matches both shortcuts runs only Undo.
            if (eventinfo == null) return;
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
            if (NoteNarrowModel.NoteNarrowPanel != null)
            {
                NoteNarrowModel.NoteNarrowPanel.IsEnterNoteNarrow = false;
            }

            // The field is selected only when it is not already focused.
            if (_inputText != null && !_inputText.isFocused)
            {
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

                //隐藏滚动条
                if (this._inputText.verticalScrollbar.size == 1 &&
                    this._inputText.verticalScrollbar.gameObject != null)
                {
                    // A scrollbar size of 1 means the whole text fits, so the bar is hidden.
                    // Nothing in this class shows it again.
                    this._inputText.verticalScrollbar.gameObject.SetActive(false);
                }

                //监听备注快捷键
                if (_inputText.isFocused && NoteModel.NotePanel != null)
                {
                    // This block runs every frame while the field is focused and the note panel
                    // exists. It records the caret in CurPos, clears the item selection and
                    // deactivates any focused 3D text input.
                    KeyboardInputControl.Instance.AddResponseKeyboardTarget(OnKeyboardEventListener);

                    //取消选中
                    NoteModel.NotePanel.CurPos = this._inputText.caretPosition;
                    Autofac.DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().Select(null);

                    //隐藏3D选中文本框光标
                    if (Text3DInputUtility.Instance.isFocus)
                    {
                        Text3DInputUtility.Instance.DeactivateInput();
                    }
                }
            }
        }

        /// <summary>
        /// 鼠标进入事件
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            CursorSystem.CursorInfo cursorInfo = new CursorSystem.CursorInfo();
            cursorInfo.priority = (int)CursorSystem.CursorPriority.CursorPriority_DefaultPriority;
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
            // After a 0.1 second delay, the restore runs only if no file switch or close has set
            // _isSwitchFile in the meantime.
            yield return new WaitForSeconds(0.1f);

            if (!_isSwitchFile)
            {
                if (GalroRo.FileManager.Instance.CurrentFile != null && GalroRo.FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    // The note text is skipped when there is no current file or page, but
                    // ActivateInputField below still runs.
                    NoteModel.NotePanel.noteHelper.CreateNoteText(
                        GalroRo.FileManager.Instance.CurrentFile.CurrentPage.NoteContent);
                }

                NoteModel.NotePanel.ActivateInputField();

                // The flag is also reset when a new restore is scheduled, so a switch only
                // suppresses the restore that was pending at that time.
                this._isSwitchFile = false;
            }
        }

        /// <summary>
        /// 当前焦点改变时
        /// </summary>
        private void OnFocusChanged(object sender, UIFocusChangedEventArgs e)
        {
            try
            {
                if (NoteModel.NotePanel.Root != null)
                {
                    if (NoteModel.NotePanel.Root.gameObject.activeSelf)
                    {
                        // When the recorded earlier holder was NoteFocus and focus is now leaving
                        // this input, focus is handed to AppManager.
                        if (this.focusable == NoteFocus.Instance && e.PreFocus == instance)
                        {
                            FocusControl.Instance.SetFocus(AppManager.Instance);
                        }
                        // Recorded only while the note root is active, so focusable keeps its
                        // older value while the panel is hidden.
                        this.focusable = e.PreFocus;
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the NotePanel checks are logged instead of propagating to the
                // FocusControl caller.
                Debug.LogError(ex);
            }
        }

        /// <summary>
        /// 鼠标左键点击
        /// </summary>
        private void OnMouseLeftClickDown(MouseManager.ResonseInfo eventinfo)
        {
            if (NoteModel.NotePanel.Root != null)
            {
                // A hidden note root ignores the click, while a null root falls through and still
                // changes IsEnterNote.
                if (!NoteModel.NotePanel.Root.gameObject.activeSelf)
                {
                    return;
                }
            }

            if (eventinfo.objTarget != null)
            {
                //不取消
                if (eventinfo.objTarget.transform.parent != null)
                {
                    // A click on an object whose parent carries NoteTogListener ends note editing
                    // without the focus checks below.
                    if (eventinfo.objTarget.transform.parent.GetComponent<NoteTogListener>() != null)
                    {
                        NoteModel.NotePanel.IsEnterNote = false;
                        NoteModel.OnNoteTextChange?.Invoke();
                        return;
                    }
                }

                // For example, a click while this input holds focus sets IsEnterNote to true. If
                // DlgMain holds focus and focusable is this input, the restore is scheduled and
                // IsEnterNote is left unchanged.
                if (FocusControl.Instance.CurrentFocus == instance)
                {
                    NoteModel.NotePanel.IsEnterNote = true;
                    NoteModel.OnNoteTextChange?.Invoke();
                }
                //当前焦点是主页面焦点和文件列表焦点,不销毁
                else if (FocusControl.Instance.CurrentFocus == UIManager.Instance.GetExistDlg<DlgMain>() && focusable == instance)
                {
                    if (this._task != null)
                    {
                        this._task.Stop();
                    }

                    this._isSwitchFile = false;
                    this._task = ND3DPPTCommon.Task.CreateTask(IsClickUI(), true);
                }
                else
                {
                    NoteModel.NotePanel.IsEnterNote = false;
                    NoteModel.OnNoteTextChange?.Invoke();
                }
            }
            else
            {
                // A click with no target object also ends note editing.
                NoteModel.NotePanel.IsEnterNote = false;
                NoteModel.OnNoteTextChange?.Invoke();
            }
        }

        /// <summary>
        /// 切换文件
        /// </summary>
        private void Instance_OnFileSwitchCompeleted(object sender, GalroRo.FileSwitchEventArgs e)
        {
            if (NoteModel.NotePanel.Root != null)
            {
                if (NoteModel.NotePanel.Root.gameObject.activeSelf)
                {
                    // Set only while the note root is active; IsClickUI reads it before restoring.
                    _isSwitchFile = true;

                    if (FocusControl.Instance.CurrentFocus == instance)
                    {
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
            if (NoteModel.NotePanel.Root != null)
            {
                if (NoteModel.NotePanel.Root.gameObject.activeSelf)
                {
                    // Unlike the switch handler, this one does not move focus.
                    _isSwitchFile = true;
                    //取消字体高亮
                    NoteModel.NotePanel.IsEnterNote = false;
                    NoteModel.OnNoteTextChange?.Invoke();
                }
            }
        }
    }
}
