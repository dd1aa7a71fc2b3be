/*
 * Drives one note editor panel. Init finds a TMP input field, minimise and hide buttons, and move
 * and drag-resize areas under a given root, wires their events and keyboard handling, and starts
 * the panel hidden. Edits pass from the field's change event into the note data and the current
 * file page, and report whether the note has text. While the field is focused, each edit becomes
 * an undo/redo operation after a 0.3 s pause, and end-of-edit records any change the pause has not
 * caught. RefreshNoteData loads outside text without writing it back or recording undo, one _task
 * slot holds whichever delayed coroutine is pending, and Dispose removes the listeners Init added,
 * so Init must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PRIRAVEXCommon;
using GalroRo;
using EltaTix.UndoRedoOperations;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.InputEvent;
using PriviZo.Statistic;
using PriviZo.UndoRedo;
using TMPro;
using Autofac;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Besides the registration attribute, a static NotePanel property holds an instance of this
    /// class; Init replaces it with the instance it is given.
    /// </summary>
    [RegisterAttribute(Singleton = true)]
    public class NoteModel: NoteInstance, IDisposable
    {
        /// <summary>
        /// Both offsets are added to the root's size to size the input field: a 300 x 200 root
        /// gives a 264 x 146 field (300 - 36, 200 - 54). GetPreferredRect measures against the same
        /// box.
        /// </summary>
        private float _heightRatio = -54f;
        private float _widthRatio = -36f;
        
        /// <summary>
        /// Set by the delayed AddUndoRedo once it has recorded an operation. OnEndEdit reads null
        /// as "the delay never fired" and records the edit itself; otherwise it only clears this
        /// field.
        /// </summary>
        private UndoRedoNoteContent _undoredo = null;
        /// <summary>
        /// True after any focused edit; OnEndEdit consumes it, so an end-edit with no edit records
        /// nothing.
        /// </summary>
        private bool _isEndAddUndoRedo;
        /// <summary>
        /// Cleared by RefreshNoteData so that the change its text assignment raises schedules no
        /// undo. The next focused change then moves the caret to the end and sets this back to
        /// true.
        /// </summary>
        private bool _addUndoRedo = true;
        /// <summary>
        /// Counts undo operations added here, one per AddUndoRedo run or per OnEndEdit fallback;
        /// callers may also set it.
        /// </summary>
        private int _undoCount = 0;
        /// <summary>
        /// When true, the next change event leaves the note data and page untouched;
        /// OutPutTextContent resets it after that one event.
        /// </summary>
        private bool _isRefresh = false;
        /// <summary>
        /// Set by ActivateInputField; GetSelectedNote returns the note only while this is true.
        /// </summary>
        private bool _isEnter = false;
        private string _selectContent = string.Empty;
        /// <summary>
        /// Caret index from the last text-selection event, moved by one by the arrow-key handling.
        /// </summary>
        private int _curPos = 0;
        /// <summary>
        /// Snapshot of _curPos taken on deselect; ActivateInputField uses it to put the caret back.
        /// </summary>
        private int _lastCurPos = 0;
        /// <summary>
        /// Baseline for the undo side of the next operation; replaced on deselect and after each
        /// delayed record.
        /// </summary>
        private string _lastContent = string.Empty;
        private List<string> _contentList = new List<string>();
        
        /// <summary>
        /// Text offset saved on select and restored on deselect, so the text returns to where it
        /// was when focus arrived.
        /// </summary>
        private Vector2 _lastPos;
        private TMP_SelectionCaret _select;
        private TextMeshProUGUI _text;
        /// <summary>
        /// Single slot for the pending coroutine, shared by the undo delay and the caret delay:
        /// starting either one stops whichever was pending.
        /// </summary>
        private Task _task;
        private NoteData _noteData;
        private UnityEngine.UI.Button _btnMin;
        private UnityEngine.UI.Button _btnHide;
        private TMP_InputField _inputText;
        private RectTransform _root;
        private ScaleData _scaleData;
        private static NoteModel _notePanel; 
        public NoteHelper noteHelper;
        /// <summary>
        /// Creates a bare NoteModel on first read if none was set; such an instance has no UI until
        /// Init runs on it.
        /// </summary>
        public static NoteModel NotePanel 
        { 
            get 
            {
                if (_notePanel == null)
                {
                    _notePanel = new NoteModel();
                }
                return _notePanel;
            } 
        }
        public static Action OnNoteTextChange;
        public event Action<bool> OnBtnHideClickEvent;
        public event Action<NoteData> OnBtnMinClickEvent;
        public event Action<bool> OnNoteBtnLightEvent;
      
        public int CurPos { get => _curPos; set => _curPos = value; }
        public int LastCurPos => _lastCurPos;
        public RectTransform Root => _root;
        public string LastContent { get => _lastContent; set => _lastContent = value; }
        public int UndoCount { get => _undoCount; set => _undoCount = value; }
        public bool IsEnterNote { get => _isEnter; set => _isEnter = value; }
        public bool IsAddUndoRedo { get => _addUndoRedo; set => _addUndoRedo = value; }
        public ScaleData NoteScaleData { get => _scaleData; set => _scaleData = value; }
        
        // 初始化方法
        public void Init(NoteData noteData, RectTransform rect, NoteModel notePanel)
        {
            // Any null argument returns before anything is set, so the panel stays unwired.
            if (noteData == null || rect == null || notePanel == null)
            {
                return;
            }
            
            _root = rect;
            _noteData = noteData;
            _notePanel = notePanel;
            noteHelper = new NoteHelper();
            
            // The child paths are fixed; if one is missing, Find returns null and the following
            // GetComponent call throws.
            _inputText = _root.Find("ScrollView/ViewPort/InputArea").GetComponent<TMP_InputField>();
            _text = _inputText.textComponent as TextMeshProUGUI;
            _select = _inputText.textViewport.GetComponentInChildren<TMP_SelectionCaret>();
            // Each listener added here is removed again in Dispose.
            _inputText.verticalScrollbar.onValueChanged.AddListener(ShowScroll);
            _inputText.onValueChanged.AddListener(OutPutTextContent);
            _inputText.onEndEdit.AddListener(OnEndEdit);
            _inputText.onSelect.AddListener(OnSelectEvent);
            _inputText.onDeselect.AddListener(OnDeselectEvent);
            _inputText.onEndTextSelection.AddListener(OnEndTextSelectionEvent);
            _inputText.onTextSelection.AddListener(OnTextSelectionEvent);
            _inputText.gameObject.AddComponent<NoteInputTextFocus>().Init(_inputText);
            
            _btnMin = _root.Find("BtnMin").GetComponent<UnityEngine.UI.Button>();
            _btnMin.onClick.AddListener(ShowNoteNarrowPanel);
            _btnMin.gameObject.AddComponent<ScaleNoteEvent>();
            
            _btnHide = _root.Find("BtnHide").GetComponent<UnityEngine.UI.Button>();
            _btnHide.onClick.AddListener(HideNotePanel);
            _btnHide.gameObject.AddComponent<ScaleNoteEvent>();
            
            // The move handle gets the root but no scale data, unlike the drag handles below.
            var move = _root.Find("MoveArea").gameObject.AddComponent<ScaleNoteEvent>();
            move.notePanel = _root;
            
            UnityEngine.UI.Image[] children = _root.Find("DragArea").GetComponentsInChildren<UnityEngine.UI.Image>();
            // One ScaleData is shared by every drag handle, so all of them see the same last
            // pivot, which starts at right-and-bottom.
            _scaleData = new ScaleData { LastPivot = ScaleDirection.RightAndBottom };
            foreach (var item in children)
            {
                if (item != null)
                {
                    var scl = item.gameObject.AddComponent<ScaleNoteEvent>();
                    scl.notePanel = _root;
                    scl.scaleData = _scaleData;
                    // After each resize, the input field is refitted to the new root size.
                    scl.OnChangeScaleEvent += RefreshNoteTextHightAndWidth;
                }
            }
            // The panel and its scrollbar start hidden.
            _inputText.verticalScrollbar.gameObject.SetActive(false);
            _root.gameObject.SetActive(false);
            
            KeyboardManager.Instance.AddKeyboardEventListener(OnKeyboardEventListener);
        }

        // 选中文本事件
        private void OnSelectEvent(string a)
        {
            if (_select != null && _text != null)
            {
                if (!_select.gameObject.activeSelf)
                {
                    _select.gameObject.SetActive(true);
                    _select.rectTransform.anchoredPosition = (_text.transform as RectTransform).anchoredPosition;
                }
            }

            if (_text != null)
            {
                _lastPos = (_text.transform as RectTransform).anchoredPosition;
            }
            
            if (noteHelper != null)
            {
                noteHelper.CreateNoteText(a);
            }
        }

        private void OnEndTextSelectionEvent(string cont, int a,int b)
        {
        }
        
        /// <summary>
        /// The two indices arrive in either order, so the smaller is used as the start: a = 7, b =
        /// 3 takes Substring(3, 4). The caret is taken as b whatever the order.
        /// </summary>
        private void OnTextSelectionEvent(string cont, int a,int b)
        {
            if (a >  b)
            {
                _selectContent = cont.Substring(b, a-  b);
            }
            else
            {
                _selectContent = cont.Substring(a, b - a);
            }

            _curPos = b;
        }
        

        // 滚动事件
        private void ShowScroll(float value)
        {
            if (_inputText.verticalScrollbar != null && _inputText.textComponent != null && _inputText.textViewport != null)
            {
                // A scrollbar size below 1 means the text is taller than the viewport, so the bar
                // is shown only then.
                var show = _inputText.verticalScrollbar.size < 1 ? true : false;
                // With the scrollbar at 0 and all the text fitting, the text and caret are pulled
                // back to the origin so no leftover offset remains.
                if (value == 0f && _inputText.verticalScrollbar.size == 1)
                {
                    _inputText.textComponent.rectTransform.anchoredPosition = Vector2.zero;
                    _inputText.textViewport.GetComponentInChildren<TMP_SelectionCaret>().rectTransform.anchoredPosition = Vector2.zero;
                }
                _inputText.verticalScrollbar.gameObject.SetActive(show);
            }
        }

        // 失焦事件
        private void OnDeselectEvent(string content)
        {
            
            // _lastContent becomes the undo baseline for the next editing session, and _lastCurPos
            // becomes the caret to restore on the next activation.
            if (_inputText != null && _select != null && _text != null)
            {
                _select.gameObject.SetActive(false);
                _inputText.resetOnDeActivation = false;
                (_text.transform as RectTransform).anchoredPosition = _lastPos;
                _lastContent = content;
            }
            
            _lastCurPos = _curPos;
        }

        // 输入文本框结束编辑
        private void OnEndEdit(string content)
        {
            if (noteHelper != null)
            {
                noteHelper.CreateNoteText(content);
            }
            
            // Runs only if a focused edit has happened since the last end-edit.
            if (_isEndAddUndoRedo)
            {
                // Null means the 0.3 s delay has not yet recorded this edit, so the delay is
                // stopped and the change from _lastContent to content is recorded at once.
                // Otherwise the delayed record already exists, and only the marker is cleared.
                if (_undoredo == null)
                {
                    if (_task != null)
                    {
                        _task.Stop();
                    }
                    UndoRedoNoteContent undoredo = new UndoRedoNoteContent();
                    undoredo.UndoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, _lastContent);
                    undoredo.RedoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, content);
                    UndoRedoManager.Instance.AddOperation(undoredo);
                    _undoCount++;
                }
                else
                {
                    _undoredo = null;
                }

                _isEndAddUndoRedo = false;
            }

            // The rich-text parser may rewrite content; the result is written back to the field
            // only when it is empty.
            CmdRichText.ParseString(ref content);
            if (string.IsNullOrEmpty(content))
            {
                _inputText.text = content;
            }
            
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_EditNote]);
        }
        
        // 输入文本框值改变事件
        private void OutPutTextContent(string content)
        {
            if (this._inputText != null && _noteData != null)
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    // Refresh-driven changes are not written back to the note or the page, and the
                    // flag covers only this one event.
                    if (FileManager.Instance.CurrentFile.CurrentPage != null && _isRefresh == false)
                    {
                        _noteData.TextContent = content;
                        FileManager.Instance.CurrentFile.CurrentPage.NoteContent = content;
                    }
                }
                _isRefresh = false;
                // Listeners learn whether the note now holds any text.
                if (String.IsNullOrEmpty(content))
                {
                    if(OnNoteBtnLightEvent!=null)
                        OnNoteBtnLightEvent(false);
                }
                else
                {
                    if(OnNoteBtnLightEvent!=null)
                        OnNoteBtnLightEvent(true);
                }
                
                // Only edits made while the field is focused reach undo handling.
                if (_inputText.isFocused)
                {
                    if (!_isEndAddUndoRedo)
                    {
                        _isEndAddUndoRedo = true;
                    }
                    
                    // Each change restarts the 0.3 s delay. Typing "a", "b", "c" quickly leaves
                    // only the task for "abc", which gives one operation from _lastContent to
                    // "abc".
                    if (_task !=null)
                    {
                        _task.Stop();
                    }

                    if (_addUndoRedo)
                    {
                        _task = Task.CreateTask(AddUndoRedo(content), true);
                    }
                    else
                    {
                        // This is the change raised by RefreshNoteData's text assignment: no undo
                        // is scheduled, the caret goes to the end, and recording resumes with the
                        // next change.
                        _inputText.MoveTextEnd(false);
                        _addUndoRedo = true;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Records the operation after the pause. Setting _undoredo tells OnEndEdit the edit is
        /// recorded, and moving _lastContent makes the next operation start from this text.
        /// </summary>
        private IEnumerator AddUndoRedo(string content)
        {
            yield return new WaitForSeconds(0.3f);
            _undoredo = new UndoRedoNoteContent();
            _undoredo.UndoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, _lastContent);
            _undoredo.RedoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, content);
            UndoRedoManager.Instance.AddOperation(_undoredo);
            _undoCount++;
            _lastContent = content;
        }

        // 刷新备注拉伸后文本框大小
        private void RefreshNoteTextHightAndWidth()
        {
            // Called by every drag handle after a resize; scrollbar visibility follows the bar's
            // current size.
            if (_root != null && _inputText != null && _inputText.verticalScrollbar != null)
            {
                var show = _inputText.verticalScrollbar.size < 1 ? true : false;
                var widthRoot = _root.sizeDelta.x + _widthRatio ;
                var hightRoot = _root.sizeDelta.y + _heightRatio ;
                Vector2 rectTras = new Vector2(widthRoot, hightRoot);
                (_inputText.transform as RectTransform).sizeDelta = rectTras;
                _inputText.verticalScrollbar.gameObject.SetActive(show);
            } 
        }

        // 隐藏按钮事件
        private void HideNotePanel()
        {
            if(OnBtnHideClickEvent!=null)
                OnBtnHideClickEvent(true);
        }

        // 显示最小化备注界面
        private void ShowNoteNarrowPanel()
        {
            if(OnBtnMinClickEvent!=null)
                OnBtnMinClickEvent(_noteData);
        }
        
        // 刷新文本框是否显示滚动条
        private bool GetPreferredRect(string content)
        {
            // Measures how tall content would lay out in the field's box. With a 200-high root the
            // box is 146 high, so a preferred height of 150 returns true; a height equal to the
            // box also returns true.
            var result = false;
            if (_text != null && _root != null)
            {
                var widthRoot = _root.sizeDelta.x + _widthRatio;
                var hightRoot = _root.sizeDelta.y + _heightRatio;
                var height = 0f;
                height = _text.GetPreferredValues(content, widthRoot, hightRoot).y;
                if (hightRoot <= height)
                {
                    result = true;
                }
            }

            return result;
        }
        
        // 刷新备注数据
        public void RefreshNoteData(NoteData data,bool isSwitch = false, bool isRefresh = false)
        {
            // A null note is replaced by a new default NoteData.
            if (data == null)
            {
                data = new NoteData();
            }

            if (data != null && _inputText != null)
            {
                _noteData = data;
                // Both flags steer the change event raised by assigning the text below: _isRefresh
                // keeps it from writing back, and the cleared _addUndoRedo keeps it from
                // scheduling undo.
                _isRefresh = isRefresh;
                _addUndoRedo = false;
                
                // Unless the note is being switched, the field takes focus and the caret is shown.
                if (!isSwitch)
                {
                    if (!_inputText.isFocused && _addUndoRedo == false)
                    {
                        _inputText.ActivateInputField();
                        if (_select != null && _text != null && !_select.gameObject.activeSelf)
                        {
                            _select.gameObject.SetActive(true);
                            _select.rectTransform.anchoredPosition = (_text.transform as RectTransform).anchoredPosition;
                        }
                    }
                }
                
                // When the old and new text are identical, the change handler is called
                // directly with the new content. Assigning the text alone may not raise a change
                // event in that case.
                if (_inputText.text == _noteData.TextContent)
                {
                    OutPutTextContent(_noteData.TextContent);
                    _inputText.text = _noteData.TextContent;
                }
                else
                {
                    _inputText.text = _noteData.TextContent;
                }
                // The scrollbar is only shown here, never hidden; ShowScroll and the resize
                // handler hide it.
                var show = this.GetPreferredRect(_noteData.TextContent);
                if (show)
                {
                    _inputText.verticalScrollbar.gameObject.SetActive(show);
                }
            }
        } 

        // 刷新备注文本标签
        public string RefreshRichTag(string richText, bool addTag)
        {
            // With addTag, the whole string, from index 0 to its length, goes through the
            // rich-text selection helper; otherwise it is returned as given.
            if (addTag)
            {
                var index = 0;
                var lenght = richText.Length;
                return CmdRichText.GetSelectRichText(richText, index, lenght);
            }
            return richText;
        }

        // 是否让备注input失去焦点
        public void DeactivateInputField()
        {
            if (_inputText != null && _select != null)
            {
                _inputText.DeactivateInputField();
                _select.gameObject.SetActive(false);
            }
        }

        // 让备注input获得焦点
        public void ActivateInputField()
        {
            if (_inputText != null && _root != null)
            {
                // Marks the note as entered, notifies listeners, then restores the deselect-time
                // caret after a short delay. Stopping _task also cancels any undo record still
                // waiting out its 0.3 s.
                _isEnter = true; 
                OnNoteTextChange?.Invoke();
                if (_task != null)
                {
                    _task.Stop();
                }
                _task = Task.CreateTask(LateSetPos(_inputText, _lastCurPos), true);
            }
        }
        
        // 延时设置光标位置
        IEnumerator LateSetPos(TMP_InputField textCompl, int index = 0)
        {
            // WaitForSeconds resumes on a later frame, so the caret is set and focus taken after
            // the current frame.
            yield return new WaitForSeconds(0.001f);
            if (textCompl != null)
            {
                textCompl.caretPosition = index;
                textCompl.ActivateInputField();
            }
        }
        
        // 根据文本改变备注内容
        public void RefreshText(string content)
        {
            if (_inputText != null)
            {
                // Parses a copy, collects the spans in content of all entries not flagged
                // isHeadTag, then deletes those spans from content. Replace removes every
                // occurrence of each span, not only the one at its recorded index.
                var po = content;
                List<string> contentNew = new List<string>();
                var data = CmdRichText.ParseString(ref po);
                if (data != null)
                {
                    for (int i = 0; i < data.Count; i++)
                    {
                        if (!data[i].isHeadTag)
                        {
                            int lenght = data[i].charTagEndIndex - data[i].charTagStartIndex;
                            string cont = content.Substring(data[i].charTagStartIndex, lenght);
                            contentNew.Add(cont);
                        }
                    }

                    if (contentNew != null && contentNew.Count > 0)
                    {
                        for (int i = 0; i < contentNew.Count; i++)
                        {
                            content = content.Replace(contentNew[i], string.Empty);
                        }
                    }
                }
                _inputText.text = content;
            }
        }

        // 获取选中的备注
        public List<BaseInstance> GetSelectedNote()
        {
            // Returns null, not an empty list, when the note is not entered. The listed item is
            // the static NotePanel, which may be a different instance from this one.
            List<BaseInstance> ins = null;
            if (NotePanel != null)
            {
                if (NotePanel.IsEnterNote)
                {

                    BaseInstance bi = NotePanel;
                    if (ins == null)
                    {
                        ins = new List<BaseInstance>();
                    }
                    ins.Add(bi);
                }
            }
            return ins;
        }

        public void Dispose()
        {
            // Init must have run first. Only the listeners on the input field, the buttons and the
            // keyboard are removed.
            _inputText.verticalScrollbar.onValueChanged.RemoveListener(ShowScroll);
            _inputText.onValueChanged.RemoveListener(OutPutTextContent);
            _inputText.onEndEdit.RemoveListener(OnEndEdit);
            _inputText.onSelect.RemoveListener(OnSelectEvent);
            _inputText.onDeselect.RemoveListener(OnDeselectEvent);
            _inputText.onEndTextSelection.RemoveListener(OnEndTextSelectionEvent);
            _inputText.onTextSelection.RemoveListener(OnTextSelectionEvent);
            _btnMin.onClick.RemoveListener(ShowNoteNarrowPanel);
            _btnHide.onClick.RemoveListener(HideNotePanel);
            KeyboardManager.Instance.RemoveKeyboardEventListener(OnKeyboardEventListener);
        }

        private void OnKeyboardEventListener(KeyboardManager.ResonseInfo eventinfo)
        {
            // Only single-key events are handled, and only while the field is focused.
            if (eventinfo != null && eventinfo.keys.Count == 1)
            {
                if (_inputText !=null)
                {

                    if (_inputText.isFocused)
                    {
                        //如果检测到光标处于标签首尾位置，需要将光标后移
                        if(eventinfo.keys.Contains(KeyCode.LeftArrow))
                        {
                            if (eventinfo.isKeyDown)
                            {
                                // The stringPosition is checked against the text length first; out
                                // of range it reads as '\0' and the caret does not move.
                                var content = _inputText.text;
                                var stringPosition = _inputText.stringPosition;
                                var pre = stringPosition >= 0 && stringPosition < content.Length ? content[stringPosition] : '\0';
                                if (pre == '>')
                                {
                                    _curPos--;
                                    _inputText.caretPosition = _curPos;
                                }
                            }
                        }
                        else if(eventinfo.keys.Contains(KeyCode.RightArrow))
                        {
                            if (eventinfo.isKeyDown)
                            {
                                // Mirrors Left but tests the character before the caret for '<'.
                                // _curPos is the value from the last selection event, not one read
                                // from the field.
                                var content = _inputText.text;
                                var stringPosition = _inputText.stringPosition;
                                var pre = stringPosition > 0 && stringPosition <= content.Length ? content[stringPosition-1] : '\0';
                                if (pre == '<')
                                {
                                    _curPos++;
                                    _inputText.caretPosition = _curPos;
                                }
                            }
                        }
                        else if(eventinfo.keys.Contains(KeyCode.Backspace))
                        {
                            if (eventinfo.isKeyDown)
                            {
                                // Backspace works over two presses: a press with '>' just left of
                                // the caret records the tags, and the next press checks them
                                // against the text.
                                var content = _inputText.text;
                                var stringPosition = _inputText.stringPosition;
                                var pre = stringPosition > 0 && stringPosition <= content.Length ? content[stringPosition-1] : '\0';
                                if (_tagData!=null && _isDel)
                                {
                                    
                                    // An unchanged tag count means no tag was broken, so the
                                    // record is dropped and this press does nothing more, not even
                                    // re-arming.
                                    if (CheckDeleteTag(content))
                                    {
                                        _isDel = false;
                                        _tagData = null;
                                        return;
                                    }
                                    // The recorded tag whose '>' stood just left of the caret is
                                    // the one the plain Backspace broke; with no such tag nothing
                                    // is cut.
                                    var divide = 1;
                                    var divide1 = stringPosition;
                                    // If several tags match, the last one wins. Example: a tag
                                    // recorded at start 12 and end 16, with stringPosition now 15,
                                    // gives divide1 = 12 and divide = 4, so three characters from
                                    // index 12 are cut.
                                    for (int i = 0; i < _tagData.Count; i++)
                                    {
                                        if (_tagData[i].charTagEndIndex - 1 == stringPosition)
                                        {
                                            divide1 = _tagData[i].charTagStartIndex;
                                            divide = _tagData[i].charTagEndIndex - _tagData[i].charTagStartIndex;
                                        }
                                    }
                                    
                                    // Its '>' is gone already, so the divide - 1 characters left
                                    // of it, up to the caret, are removed, once.
                                    var contNew = content.Remove(divide1, divide - 1);
                                    _inputText.text = contNew;
                                    _isDel = false;
                                    _tagData = null;
                                
                                }
                                
                                // Arms the next press with the tags of the text as it stood when
                                // this key went down.
                                if (pre == '>')
                                {
                                    _isDel = true;
                                    _tagData = CmdRichText.ParseString(ref content);
                                }
                            }
                        }
                    }
                }      
            }
        }

        /// <summary>
        /// Carried between Backspace presses and cleared once the follow-up press is handled.
        /// </summary>
        private bool _isDel = false;
        private List<CmdRichText.TagData> _tagData=null;

        /// <summary>
        /// True when the text, reparsed now, holds as many tags as the snapshot, meaning the last
        /// Backspace left every tag whole; false when there is no snapshot.
        /// </summary>
        private bool CheckDeleteTag(string text)
        {
            if (_tagData != null)
            {
                var contentTag = CmdRichText.ParseString(ref text);
                if (contentTag.Count==_tagData.Count)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
