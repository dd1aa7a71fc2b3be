/*
 * Drives the small note panel: Init wires a TextMeshPro input field, an expand button and two
 * arrow buttons found under a root RectTransform. The panel keeps the note data, the current
 * page's note content and the undo history in step with typing. Text changes flow through
 * OutPutTextContent, which writes the data back and delays undo records, while OnEndEdit adds a
 * record if none was made. Arrow visibility and enabled state follow the scrollbar value and
 * whether the text overflows the viewport. Init must run before any handler or Dispose, which
 * removes the listeners Init adds.
 */
using PriviZo.Statistic;
using PriviZo.FlyingText3D;
using PRIRAVEXCommon;
using GalroRo;
using EltaTix.UndoRedoOperations;
using PriviZo.InputEvent;
using PriviZo.DataProvider.BaseData;
using PriviZo.UndoRedo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Autofac;

namespace EltaTix
{
    /// <summary>
    /// Besides any container registration, the class keeps its own static instance in
    /// _noteNarrowPanel, which Init overwrites with the instance passed in.
    /// </summary>
    [RegisterAttribute(Singleton = true)]
    public class NoteNarrowModel : NoteInstance, IDisposable
    {
        /// <summary>
        /// Raised by ShowNotePanel with the current note data when the expand button is clicked.
        /// </summary>
        public event Action<NoteData> OnBtnMaxClickEvent;
        /// <summary>
        /// Raised on every handled text change, with true when the text is non-empty and false when
        /// it is empty.
        /// </summary>
        public event Action<bool> OnNoteBtenLightEvent;

        /// <summary>
        /// Single slot for the running coroutine task; the arrow sprite restore, the delayed undo
        /// record and the delayed caret placement all share it, so starting or stopping one cancels
        /// whichever was pending.
        /// </summary>
        private PRIRAVEXCommon.Task _task;

        /// <summary>
        /// When false, the next focused text change only moves the caret to the end and sets this,
        /// instead of scheduling an undo record; RefreshNoteData resets it.
        /// </summary>
        private bool _addUndoRedo = false;
        /// <summary>
        /// Set by the first focused text change and cleared in OnEndEdit, so OnEndEdit only touches
        /// the undo history when something was typed.
        /// </summary>
        private bool _isEndAddUndoRedo = false;
        private bool _isEnter = false; //判断鼠标是否放在便签工具条上面
        private TMP_SelectionCaret _select;

        /// <summary>
        /// Holds the record made by the delayed AddUndoRedo; OnEndEdit adds its own record only
        /// while this is null and otherwise just clears it.
        /// </summary>
        UndoRedoNoteContent _undoredo = null;//保存的文本
        /// <summary>
        /// The class's own methods only increment this, in AddUndoRedo and OnEndEdit; the public
        /// setter lets other code reset it.
        /// </summary>
        int _undoCount = 0;   //撤销操作次数
        string _selectContent = string.Empty;
        /// <summary>
        /// Last caret index the class knows of: set from the selection end in OnTextSelectionEvent
        /// and stepped by the arrow-key handling.
        /// </summary>
        int _curPos = 0;
        /// <summary>
        /// Copied from _curPos in OnDeselectEvent; ActivateInputField puts the caret back at this
        /// index.
        /// </summary>
        int _lastCurPos = 0;   //文本输入完后的位置   
        /// <summary>
        /// Baseline for undo records: each record goes from this text to the new text; AddUndoRedo
        /// and OnDeselectEvent update it.
        /// </summary>
        string _lastContent = string.Empty;

        RectTransform _root;
        Button _btnMax;
        Button _btnUp;
        Button _btnDown;
        TextMeshProUGUI _text;
        TMP_InputField _inputText;
        RectTransform _mask;//输入框的mask

        /// <summary>
        /// Anchored position of the text component, saved in ShowNotePanel and put back on deselect
        /// and in RefreshNoteData, so the scroll offset survives hiding the panel.
        /// </summary>
        Vector2 _lastPos = Vector2.zero; //保存文本上一次的位置      

        /// <summary>
        /// Static hook raised from ActivateInputField before the caret is placed.
        /// </summary>
        public static Action OnNoteTextChange;

        NoteData _noteData;
        bool _isScroll = true;  //用来判断滚轮事件是否是点击的上下按钮
        bool _isRefresh = false;  //判断是否只是刷新文本内容

        public NoteHelper noteHelper;

        //便签小窗口的单利对象
        static NoteNarrowModel _noteNarrowPanel;
        /// <summary>
        /// Creates an instance on first read if none is stored; Init replaces the stored instance
        /// with the one passed in.
        /// </summary>
        public static NoteNarrowModel NoteNarrowPanel
        {
            get
            {
                if (_noteNarrowPanel == null)
                {
                    _noteNarrowPanel = new NoteNarrowModel();                    
                }
                return _noteNarrowPanel;
            }
        }

        //外界调用的Root
        public RectTransform Root
        {
            get
            {
                return _root;
            }
        }

        public bool IsEnterNoteNarrow
        {
            get
            {
                return _isEnter;
            }
            set
            {
                _isEnter = value;
            }
        }

        //光标位置
        public int CurPos
        {
            get
            {
                return _curPos;
            }
            set
            {
                _curPos = value;
            }
        }
 
        //保存TextPosition
        public Vector2 LastTextPos
        {
            get
            {
                return _lastPos;
            }
            set
            {
                _lastPos = value;
            }
        }

        public int LastCurPos
        {
            get
            {
                return _lastCurPos;
            }
        }

        public string LastContent
        {
            get
            {
                return _lastContent;
            }
            set
            {
                _lastContent = value;
            }
        }

        public int UndoCount
        {
            get
            {
                return _undoCount;
            }
            set
            {
                _undoCount = value;
            }
        }

        /// <summary>
        /// Only the sign matters: positive flashes the up arrow, zero or negative the down arrow.
        /// The flashed arrow gets its highlighted sprite as override and the other is reset to its
        /// own sprite; unless the scrollbar already sits at that end, the override is put back to
        /// the plain sprite after 0.5 s. Setting _isScroll makes JudgeButtonShow ignore the
        /// scrollbar changes that follow.
        /// </summary>
        public float ScrollDeltaY { set{ 
            float deltaY = value;
            _isScroll = true;
            if (deltaY > 0)
            {
                if (_btnUp != null && _btnDown != null)
                {
                    //处理上下箭头按钮在scroll事件中的闪烁
                    Sprite s1 = _btnUp.spriteState.highlightedSprite;
                    Sprite s2 = _btnUp.image.sprite;
                    Sprite s3 = _btnDown.image.sprite;
                    // Stopping the previous task first keeps an older restore from overwriting
                    // this highlight; it also cancels any pending undo record or caret placement
                    // sharing _task.
                    if (_task != null)
                    {
                        _task.Stop();
                    }
                    _btnDown.image.overrideSprite = s3;
                    _btnUp.image.overrideSprite = s1;
                    IsInteractableBtn(_inputText.verticalScrollbar.value);
                    // Value 0, after rounding to two places, is the end where IsInteractableBtn
                    // disables the up arrow, so no restore is scheduled there.
                    if (Math.Round(_inputText.verticalScrollbar.value, 2) == 0)
                        return;
                    _task = Task.CreateTask(RefreshArrowBtn(_btnUp, s2), true);
                }
            }
            else
            {
                if (_btnDown != null && _btnUp != null)
                {
                    Sprite s1 = _btnDown.spriteState.highlightedSprite;
                    Sprite s2 = _btnDown.image.sprite;
                    Sprite s3 = _btnUp.image.sprite;
                    if (_task != null)
                    {
                        _task.Stop();
                    }
                    _btnUp.image.overrideSprite = s3;
                    _btnDown.image.overrideSprite = s1;
                    IsInteractableBtn(_inputText.verticalScrollbar.value);
                    if (Math.Round(_inputText.verticalScrollbar.value, 2) == 1)
                        return;
                    _task = Task.CreateTask(RefreshArrowBtn(_btnDown, s2), true);
                }
            }
        } }


        public bool IsAddUndoRedo
        {
            get
            {
                return _addUndoRedo;
            }
            set
            {
                _addUndoRedo = value;
            }
        }

        //初始化
        public void Init(NoteData noteData,RectTransform rect,NoteNarrowModel noteNarrowPanel)
        {
            // Any null argument returns with nothing wired, leaving every component field empty.
            if (noteData == null || rect == null || noteNarrowPanel == null)
                return;

            _noteData = noteData;
            _root = rect;
            _noteNarrowPanel = noteNarrowPanel;
            noteHelper = new NoteHelper();

            // Child paths are fixed: ViewPort/InputField, ViewPort, BtnMax, BtnUp and BtnDown must
            // exist under rect.
            _inputText = _root.Find("ViewPort/InputField").GetComponent<TMP_InputField>();

            //绑定输入框文本变化事件
            _inputText.onValueChanged.AddListener(OutPutTextContent);
            //绑定输入框结束编辑事件
            _inputText.onEndEdit.AddListener(OnEndEdit);
            //绑定输入框选中事件
            _inputText.onSelect.AddListener(OnSelectEvent);
            //绑定输入框失去焦点事件
            _inputText.onDeselect.AddListener(OnDeselectEvent);
            //绑定输入框选中结束事件
            _inputText.onEndTextSelection.AddListener(OnEndTextSelectionEvent);
            //绑定输入框选中文字事件
            _inputText.onTextSelection.AddListener(OnTextSelectionEvent);
            //绑定判断箭头按钮是否显示
            _inputText.verticalScrollbar.onValueChanged.AddListener(JudgeButtonShow);

            //添加失去焦点后恢复到placeholder的文字颜色
            _inputText.gameObject.AddComponent<NoteNarrowInputTextFocus>().Init(_inputText);

            _text = _inputText.textComponent as TextMeshProUGUI;

            _mask = _root.Find("ViewPort").GetComponent<RectTransform>();
            _select = _mask.GetComponentInChildren<TMP_SelectionCaret>();
            _btnMax = _root.Find("BtnMax").GetComponent<Button>();
            _btnMax.onClick.AddListener(ShowNotePanel);
            _btnUp = _root.Find("BtnUp").GetComponent<Button>();
            _btnUp.onClick.AddListener(ChangeTextUp);
            // Arrows start hidden and the whole panel starts inactive; JudgeButtonShow shows the
            // arrows once the text overflows.
            _btnUp.gameObject.SetActive(false);
            _btnDown = _root.Find("BtnDown").GetComponent<Button>();
            _btnDown.onClick.AddListener(ChangeTextDown);
            _btnDown.gameObject.SetActive(false);
            _root.gameObject.SetActive(false);

            //监听键盘事件
            KeyboardManager.Instance.AddKeyboardEventListener(OnKeyboardEventListener);

            return;
        }

        //箭头按钮refresh方法
        IEnumerator RefreshArrowBtn(Button btn, Sprite sprite)
        {
            // Puts the given sprite back as override after half a second, undoing the highlight
            // set in ScrollDeltaY; stopping _task before then skips it.
            yield return new WaitForSeconds(0.5f);
            if (btn != null && sprite != null)
            {
                btn.image.overrideSprite = sprite;
            }
        }

        //判断箭头按钮是否显示
        void JudgeButtonShow(float value)
        {
            bool have = false;
            // Runs only when _isScroll is false, that is after arrow clicks, text changes or a
            // refresh; wheel scrolling through ScrollDeltaY leaves the arrows as they are. Arrows
            // show when the note text's preferred height exceeds the viewport; otherwise they hide
            // and the text goes back to offset zero.
            if (!_isScroll)
            {
                if (_btnUp != null && _btnDown != null && _text != null)
                {
                    if (_noteData != null)
                    {
                        have = GetPreferredRect(_noteData.TextContent);
                        if (have)
                        {
                            _btnUp.gameObject.SetActive(true);
                            _btnDown.gameObject.SetActive(true);
                        }
                        else
                        {
                            _btnDown.gameObject.SetActive(false);
                            _btnUp.gameObject.SetActive(false);
                            (_text.transform as RectTransform).anchoredPosition = Vector2.zero;
                        }
                    }
                    IsInteractableBtn(value);
                    // The caret object is moved to the text's offset so it scrolls together with
                    // the text.
                    if (_select != null)
                    {
                        (_select.transform as RectTransform).anchoredPosition = (_text.transform as RectTransform).anchoredPosition;
                    }
                }
            }
        }

        void ChangeTextUp()
        {
            if (_inputText != null)
            {
                // Feeds the field a synthetic one-step wheel event so it scrolls itself; _isScroll
                // is cleared first so the resulting scrollbar change reaches JudgeButtonShow.
                _isScroll = false;
                PointerEventData p = new PointerEventData(EventSystem.current);
                p.scrollDelta = new Vector2(0, 1);
                _inputText.OnScroll(p);
            }
        }

        void ChangeTextDown()
        {
            if (_inputText != null)
            {
                // Same as ChangeTextUp with a downward delta of -1.
                _isScroll = false;
                PointerEventData p = new PointerEventData(EventSystem.current);
                p.scrollDelta = new Vector2(0, -1);
                _inputText.OnScroll(p);
            }
        }

        //设置上下箭头状态
        void IsInteractableBtn(float value)
        {
            if (_btnUp != null && _btnDown != null)
            {
                _btnUp.interactable = true;
                _btnDown.interactable = true;
                // Rounds to two places, so 0.004 disables the up arrow and 0.996 disables the down
                // arrow; anything between enables both.
                if (Math.Round(value, 2) == 0)
                {
                    _btnUp.interactable = false;
                }
                else if (Math.Round(value, 2) == 1)
                {
                    _btnDown.interactable = false;
                }
                else
                {
                    _btnUp.interactable = true;
                    _btnDown.interactable = true;
                }
            }
        }

        //绑定输入框选中事件
        void OnSelectEvent(string content)
        {
            // Shows the caret object if deselect hid it, then passes the content to
            // noteHelper.CreateNoteText.
            if (_select != null)
            {
                if (!_select.gameObject.activeSelf)
                {
                    _select.gameObject.SetActive(true);
                }
            }

            if (noteHelper != null)
            {
                noteHelper.CreateNoteText(content);
            }

            return;
        }

        //绑定输入框选中结束事件
        void OnEndTextSelectionEvent(string cont, int startPos, int endPos)
        {
        }

        //绑定输入框正在选中事件
        void OnTextSelectionEvent(string cont, int startPos, int endPos)
        {
            // Start and end come in either order, e.g. start 5 and end 2 gives Substring(2, 3);
            // _curPos takes endPos either way.
            if (startPos > endPos)
            {
                _selectContent = cont.Substring(endPos, startPos - endPos);
            }
            else
            {
                _selectContent = cont.Substring(startPos, endPos - startPos);
            }
            _curPos = endPos;
        }

        //绑定输入框失去焦点事件
        void OnDeselectEvent(string content)
        {
            if (_inputText != null && _select != null && _text != null)
            {
                // Hides the caret, keeps the field from resetting on deactivation and puts the
                // text back at _lastPos; the deselected content becomes the undo baseline and the
                // caret index is saved for ActivateInputField.
                _select.gameObject.SetActive(false);
                _inputText.resetOnDeActivation = false;
                (_text.transform as RectTransform).anchoredPosition = _lastPos;
                _lastContent = content;
            }
            _lastCurPos = _curPos;
        }

        //绑定输入框结束编辑事件
        void OnEndEdit(string content)
        {
            //便签框输入结束后，让光标插入符显示在NoteText中
            if (noteHelper != null)
            {
                noteHelper.CreateNoteText(content);
            }

            // Only when a focused change happened since the last end edit. If the delayed
            // AddUndoRedo has not produced a record yet, its pending task is stopped and one
            // record from _lastContent to content is added here instead; if it has, that record
            // stands and _undoredo is cleared for the next session.
            if (_isEndAddUndoRedo)
            {
                if (_undoredo == null)
                {
                    if (_task != null)
                    {
                        _task.Stop();
                    }
                    UndoRedoNoteContent _undo = new UndoRedoNoteContent();
                    _undo.UndoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, _lastContent);
                    _undo.RedoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, content);
                    UndoRedoManager.Instance.AddOperation(_undo);
                    _undoCount++;
                }
                else
                {
                    _undoredo = null;
                }
                _isEndAddUndoRedo = false;
            }

            // Counted on every end edit, whether or not the undo history changed.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_EditNote]);
        }

        //输出文本内容
        void OutPutTextContent(string content)
        {
            if (_inputText != null&&_noteData!=null)
            {
                _isScroll = false;

                //更新数据
                if (FileManager.Instance.CurrentFile != null)
                {
                    // Skipped once after RefreshNoteData with isRefresh true, so loading a note
                    // does not write it back; the flag is cleared right after, whether or not a
                    // page exists.
                    if (FileManager.Instance.CurrentFile.CurrentPage != null && !_isRefresh)
                    {
                        _noteData.TextContent = content;
                        FileManager.Instance.CurrentFile.CurrentPage.NoteContent = content;
                    }
                }
                _isRefresh = false;

                if (string.IsNullOrEmpty(content))
                {
                    OnNoteBtenLightEvent.Invoke(false);

                }
                else
                {
                    OnNoteBtenLightEvent.Invoke(true);
                }

                // Only focused changes feed the undo history; assigning text from code while the
                // field is unfocused does not.
                if (_inputText.isFocused)
                {
                    if (!_isEndAddUndoRedo)
                    {
                        _isEndAddUndoRedo = true;
                    }
                    if (_task != null)
                    {
                        _task.Stop();
                    }
                    // Each keystroke stops the pending task and restarts the 0.3 s wait, so a
                    // burst of typing yields one record. The first change after a refresh records
                    // nothing; it only moves the caret to the end and enables recording.
                    if (_addUndoRedo)
                    {
                        _task = Task.CreateTask(AddUndoRedo(content), true);
                    }
                    else
                    {
                        _inputText.MoveTextEnd(false);
                        _addUndoRedo = true;
                    }

                    //这个是外接键盘点击删除键触发文本改变，处理这种情况
                    if (Input.GetKey(KeyCode.Backspace))
                    {
                        // If nothing is left once ParseString has rewritten the copy, the field is
                        // cleared and the arrows are recomputed.
                        string content1 = content;
                        CmdRichText.ParseString(ref content1);
                        if (string.IsNullOrEmpty(content1))
                        {
                            _inputText.text = content1;
                            //计算滚动条显示或者消失
                            JudgeButtonShow(_inputText.verticalScrollbar.value);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Runs 0.3 s after the last focused change unless restarted. Example: with baseline "ab",
        /// typing "c" then pausing records "ab" to "abc" and makes "abc" the new baseline; it also
        /// sets _undoredo, which tells OnEndEdit a record exists.
        /// </summary>
        IEnumerator AddUndoRedo(string content)
        {
            yield return new WaitForSeconds(0.3f);
            _undoredo = new UndoRedoNoteContent();
            _undoredo.UndoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, _lastContent);
            _undoredo.RedoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, content);
            UndoRedoManager.Instance.AddOperation(_undoredo);
            _undoCount++;
            _lastContent = content;
        }

        //获取输入框内文本范围与输入框显示范围的大小比较
        bool GetPreferredRect(string content)
        {
            bool have = false;
            if (_text != null && _mask != null)
            {
                // Measures the text at the input field's width with TextMeshPro's preferred size;
                // e.g. a viewport 100 high and a preferred height of 120 returns true, while
                // exactly 100 returns false.
                float width = (_inputText.transform as RectTransform).sizeDelta.x;
                float height = _mask.sizeDelta.y;
                float realHeight = 0;
                realHeight = _text.GetPreferredValues(content, width, height).y;
                if (realHeight > height)
                {
                    have = true;
                }
            }
            return have;
        }

        //点击最大窗口按钮
        public void ShowNotePanel()
        {
            if (OnBtnMaxClickEvent != null)
            {
                OnBtnMaxClickEvent(_noteData);
            }

            if (_text != null)
            {
                // The text offset is saved here so RefreshNoteData and deselect can restore it
                // after the panel switches.
                _lastPos = (_text.transform as RectTransform).anchoredPosition;
            }
            NoteManager.Instance.SetNoteLayer(false);
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="data">便签数据</param>
        /// <param name="isActive">是否不激活输入框</param>
        /// <param name="isRefresh">是否只是刷新文本内容</param>
        public void RefreshNoteData(NoteData data, bool isActive = false, bool isRefresh = false)
        {
            // A null argument is replaced by a new NoteData, so the rest always runs with data.
            if (data == null)
            {
                data = new NoteData();
            }
            if (data != null && _inputText != null)
            {
                _noteData = data;
                // _isRefresh makes the next OutPutTextContent skip writing back to the page;
                // _addUndoRedo false makes the next focused change skip recording.
                _isRefresh = isRefresh;
                _addUndoRedo = false;
                // isActive true leaves focus alone; otherwise an unfocused field is activated and
                // the caret shown at the text's offset.
                if (!isActive)
                {
                    if (!_inputText.isFocused && !_addUndoRedo)
                    {
                        _inputText.ActivateInputField();
                        // The caret is shown only when it exists and is currently hidden.
                        if (_select != null && _text != null && !_select.gameObject.activeSelf)
                        {
                            _select.gameObject.SetActive(true);
                            _select.rectTransform.anchoredPosition = (_text.transform as RectTransform).anchoredPosition;
                        }
                    }
                }
                (_text.transform as RectTransform).anchoredPosition = _lastPos;
                // Arrows are judged from _noteData, already the new data, before the field's text
                // is replaced.
                _isScroll = false;
                JudgeButtonShow(_inputText.verticalScrollbar.value);
                // If the text stays the same, assigning text may not raise onValueChanged, so the
                // change handler is called directly to keep the data and the arrow light in sync.
                if (_inputText.text == _noteData.TextContent)
                {
                    OutPutTextContent(_noteData.TextContent);
                    _inputText.text = _noteData.TextContent;
                }
                else
                {
                    _inputText.text = _noteData.TextContent;
                }

            }
        }

        /// <summary>
        /// 是否添加富文本
        /// </summary>
        /// <param name="richText">内容</param>
        /// <param name="addTag">是否富文本</param>
        /// <returns></returns>
        public string RefreshRichTag(string richText, bool addTag)
        {
            // Passes the whole string, range 0 to its length, to CmdRichText.GetSelectRichText;
            // with addTag false the string is returned as is.
            if (addTag)
            {
                int startPos = 0;
                int count = richText.Length;
                string re = CmdRichText.GetSelectRichText(richText, startPos, count);
                //刷新
                return re;
            }
            else
                return richText;
        }

        //使输入框失去焦点
        public void DeactivateInputField()
        {
            // Both the field and the caret object must exist; otherwise nothing happens.
            if (_inputText != null && _select != null)
            {
                _inputText.DeactivateInputField();
                _select.gameObject.SetActive(false);
            }
        }

        //使输入框获取焦点
        public void ActivateInputField()
        {
            if (_inputText != null)
            {
                // Marking the panel as entered makes GetSelectedNote return it. The caret is
                // placed by a delayed task at the index saved on the last deselect, and any
                // pending task in _task is stopped first.
                _isEnter = true;
                if (OnNoteTextChange != null)
                {
                    OnNoteTextChange();
                }
                if (_task != null)
                {
                    _task.Stop();
                }
                _task = Task.CreateTask(LateSetPos(_inputText, _lastCurPos), true);
            }
        }

        IEnumerator LateSetPos(TMP_InputField textCompl, int index = 0)
        {
            // Waits a tiny delay so this runs on a later frame, then sets the caret index and
            // focuses the field.
            yield return new WaitForSeconds(0.001f);
            if (textCompl != null)
            {
                textCompl.caretPosition = index;
                textCompl.ActivateInputField();
            }
        }

        //刷新输入框内容
        public void RefreshText(string content)
        {
            if (_inputText != null)
            {
                string oldContent = content;

                List<string> _reStrs = new List<string>();
                // Collects the text spans of every tag whose isHeadTag is false, indexed into the
                // original content, then removes every occurrence of each span from content, not
                // just the one at that index. Example: a span from index 5 to 9 takes the 4
                // characters at 5 to 8.
                List<CmdRichText.TagData> _re = CmdRichText.ParseString(ref oldContent);
                if (_re != null)
                {
                    for (int i = 0; i < _re.Count; i++)
                    {
                        if (!_re[i].isHeadTag)
                        {
                            int legth = _re[i].charTagEndIndex - _re[i].charTagStartIndex;
                            string oldText = content.Substring(_re[i].charTagStartIndex, legth);
                            _reStrs.Add(oldText);
                        }
                    }
                    if (_reStrs != null && _reStrs.Count > 0)
                    {
                        for (int j = 0; j < _reStrs.Count; j++)
                        {
                            content = content.Replace(_reStrs[j], string.Empty);
                        }
                    }
                }

                _inputText.text = content;
            }
        }

        /// <summary>
        /// 选中对象
        /// </summary>
        public List<BaseInstance> GetSelectedNote()
        {
            // Returns null, not an empty list, when the panel is not entered; otherwise a list
            // holding the static instance. Reading NoteNarrowPanel creates an instance if none is
            // stored.
            List<BaseInstance> res = null;
            if (NoteNarrowPanel != null)
            {
                if (NoteNarrowPanel.IsEnterNoteNarrow)
                {
                    BaseInstance np = NoteNarrowPanel;
                    if (res == null)
                    {
                        res = new List<BaseInstance>();
                    }
                    res.Add(np);
                }
            }
            return res;
        }


        public void Dispose()
        {
            // Must follow an Init that found every component; it removes each listener Init added,
            // including the keyboard handler.
            _inputText.onValueChanged.RemoveListener(OutPutTextContent);
            _inputText.onEndEdit.RemoveListener(OnEndEdit);
            _inputText.onSelect.RemoveListener(OnSelectEvent);
            _inputText.onDeselect.RemoveListener(OnDeselectEvent);
            _inputText.onEndTextSelection.RemoveListener(OnEndTextSelectionEvent);
            _inputText.onTextSelection.RemoveListener(OnTextSelectionEvent);
            _inputText.verticalScrollbar.onValueChanged.RemoveListener(JudgeButtonShow);
            _btnMax.onClick.RemoveListener(ShowNotePanel);
            _btnUp.onClick.RemoveListener(ChangeTextUp);
            _btnDown.onClick.RemoveListener(ChangeTextDown);
            KeyboardManager.Instance.RemoveKeyboardEventListener(OnKeyboardEventListener);
        }

        /// <summary>
        /// _tagData and _isDel carry state between two Backspace presses: the first, with '&gt;'
        /// left of the caret, stores the parsed tags; the next checks whether a tag was broken.
        /// </summary>
        private List<CmdRichText.TagData> _tagData;
        private bool _isDel = false;
        void OnKeyboardEventListener(KeyboardManager.ResonseInfo eventinfo)
        {
            // Handles only single-key events while the field is focused; key-up events of these
            // keys do nothing.
            if (eventinfo != null && eventinfo.keys.Count == 1 && _inputText != null)
            {
                if (_inputText.isFocused)
                {
                    if (eventinfo.keys.Contains(KeyCode.LeftArrow))
                    {
                        if (eventinfo.isKeyDown)
                        {
                            string text = _inputText.text;
                            int selectionPos = _inputText.stringPosition;
                            // Left arrow: when the character at the string position is '>',
                            // _curPos, the last index recorded, steps back one and becomes the
                            // caret position. The bounds check yields a null character at the
                            // text's end, so nothing happens there.
                            char r = selectionPos >= 0 && selectionPos < text.Length ? text[selectionPos] : '\0';
                            if (r == '>')
                            {
                                _curPos--;
                                _inputText.caretPosition = _curPos;
                            }
                        }
                    }
                    else if (eventinfo.keys.Contains(KeyCode.RightArrow))
                    {
                        if (eventinfo.isKeyDown)
                        {
                            string text = _inputText.text;
                            int selectionPos = _inputText.stringPosition;
                            // Right arrow mirrors it: the character before the string position is
                            // checked for '<', and position 0 yields a null character.
                            char r = selectionPos > 0 && selectionPos <= text.Length ? text[selectionPos - 1] : '\0';
                            if (r == '<')
                            {
                                _curPos++;
                                _inputText.caretPosition = _curPos;
                            }
                        }
                    }
                    else if (eventinfo.keys.Contains(KeyCode.Backspace))
                    {
                        if (eventinfo.isKeyDown)
                        {
                            string text = _inputText.text;
                            int selectionPos = _inputText.stringPosition;
                            char r = selectionPos > 0 && selectionPos <= text.Length ? text[selectionPos - 1] : '\0';

                            // On the following Backspace press, an unchanged tag count means no
                            // tag was broken and the stored state is dropped; otherwise the broken
                            // tag's remaining characters are cut.
                            if (_tagData != null && _isDel)
                            {
                                if (CheckDeleteTag(text))
                                {
                                    _isDel = false;
                                    _tagData = null;
                                    return;
                                }
                                // pos and n are the start and length of the stored tag whose
                                // '>' stood just left of the caret, the one the plain backspace
                                // broke; with no such tag nothing is cut.
                                int n = 1;
                                int pos = selectionPos;
                                for (int i = 0; i < _tagData.Count; i++)
                                {
                                    if (_tagData[i].charTagEndIndex - 1 == selectionPos)
                                    {
                                        pos = _tagData[i].charTagStartIndex;
                                        n = _tagData[i].charTagEndIndex - _tagData[i].charTagStartIndex;
                                    }
                                }
                                //直接删除这段内容
                                // Its '>' is gone already, so the n - 1 characters left of it,
                                // up to the caret, are removed, once.
                                string endStr = text.Remove(pos, n - 1);
                                _inputText.text = endStr;
                                _isDel = false;
                                _tagData = null;
                            }
                            // Checked after the block above, so this press can arm the next one;
                            // the tags are parsed from a local copy, leaving the field's text
                            // untouched.
                            if (r == '>')
                            {
                                _isDel = true;
                                _tagData = CmdRichText.ParseString(ref text);
                            }
                        }
                    }
                }
            }
        }

        private bool CheckDeleteTag(string text)
        {
            // True only when tags are stored and the current text parses to the same number of
            // tags; it compares counts, not the tags themselves.
            if (_tagData != null)
            {
                List<CmdRichText.TagData> data = CmdRichText.ParseString(ref text);
                if(data.Count == _tagData.Count)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
