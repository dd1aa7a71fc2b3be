/*
 * Drives a note dialog that shows one of two panels over shared NoteData: a full panel found as
 * "DlgNotePanel" and handled by a NoteModel, and a narrow panel found as "DlgNoteNarrowPanel" and
 * handled by a NoteNarrowModel. OnEnter must run first, because it builds both models, subscribes
 * to their minimize, maximize, hide and highlight events and puts the full panel into the play
 * list. Whichever Transform sits at index 0 of that list decides which model later show, refresh,
 * undo, redo and delete calls go to, by comparing its name with "DlgNotePanel". Deleting notes
 * reads pages from FileManager and records the change through UndoRedoManager, and button
 * highlight state is passed on through this class's events.
 */
using EltaTix.UndoRedoOperations;
using GalroRo;
using Newtonsoft.Json;
using PriviZo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.Statistic;
using PriviZo.UndoRedo;
using System.Collections.Generic;
using System;
using UnityEngine;
using SylaTec;

namespace EltaTix
{   
    /// <summary>
    /// A plain class, not a component: a caller hands the dialog root to OnEnter and detaches with
    /// OnExit.
    /// </summary>
    public class DlgNoteView
    {
        /// <summary>
        /// 收起
        /// </summary>
        public event Action<bool> OnBtnHideClickEvent;
        /// <summary>
        /// 笔记按键是否高亮
        /// </summary>
        public event Action<bool> OnNoteBtnLightEvent;
        /// <summary>
        /// 笔记按键是否高亮
        /// </summary>
        public event Action<bool> OnAllNoteBtnLigthEvent;
        /// <summary>
        /// Model for the narrow panel, created in OnEnter; it stays null until then, which OnExit
        /// checks.
        /// </summary>
        private NoteNarrowModel _uiNoteNarrot;
        /// <summary>
        /// Model for the full panel, created in OnEnter; it stays null until then.
        /// </summary>
        private NoteModel _uiNote;
        /// <summary>
        /// Note data currently on screen; OnEnter gives this one instance to both models, and
        /// ShowCurNote, EnterNotePanel and EnterNoteNarrowPanel replace it with the data they are
        /// handed.
        /// </summary>
        private NoteData _curNoteData;
        /// <summary>
        /// Panels currently in play, with index 0 treated as the visible one. Between an Enter
        /// handler and its Quit handler it briefly holds both panels, and after the switch only the
        /// new one remains.
        /// </summary>
        private List<Transform> _curPlayNote = new List<Transform>();
        /// <summary>
        /// 当前播放的备注
        /// </summary>
        public List<Transform> CurPlayNote { get { return _curPlayNote; } }
        /// <summary>
        /// Dialog root given to OnEnter; both panels are found under it and SetNoteLayer reorders
        /// it.
        /// </summary>
        private Transform _viewRoot;
        public void OnEnter(Transform root)
        {
            // Cleared first so a repeated OnEnter does not leave an old panel ahead of the full
            // panel at index 0.
            _curPlayNote.Clear();
      
            _viewRoot = root;
            _curNoteData = new NoteData();
            RectTransform uiNotePanel = _viewRoot.Find("DlgNotePanel") as RectTransform;
            uiNotePanel.AddComponent<NoteFocus>();
            _uiNote = new NoteModel();
            _uiNote.Init(_curNoteData, uiNotePanel, _uiNote);
            _curPlayNote.Add(uiNotePanel);
            RectTransform narrow = _viewRoot.Find("DlgNoteNarrowPanel") as RectTransform;
            _uiNoteNarrot = new NoteNarrowModel();
            _uiNoteNarrot.Init(_curNoteData, narrow, _uiNoteNarrot);
            // Subscription order matters: the minimize event runs EnterNoteNarrowPanel before
            // QuitNotePanel, so the narrow panel is appended and then the full panel removed,
            // leaving the narrow panel at index 0; the maximize event does the same the other way
            // round.
            _uiNote.OnBtnHideClickEvent += NoteHide;
            _uiNote.OnBtnMinClickEvent += EnterNoteNarrowPanel;
            _uiNote.OnBtnMinClickEvent += QuitNotePanel;
            _uiNote.OnNoteBtnLightEvent += NoteBtnLight;
            _uiNoteNarrot.OnBtnMaxClickEvent += EnterNotePanel;
            _uiNoteNarrot.OnBtnMaxClickEvent += QuitNoteNarrowPanel;
            _uiNoteNarrot.OnNoteBtenLightEvent += NoteBtnLight;
        }

        public void OnExit()
        {
            // Returns early when OnEnter never built the models; otherwise it removes exactly the
            // handlers OnEnter added before disposing both models, and leaves the list and fields
            // as they are.
            if (_uiNote == null || _uiNoteNarrot == null)
            {
                return;
            }
            _uiNote.OnBtnHideClickEvent -= NoteHide;
            _uiNote.OnBtnMinClickEvent -= EnterNoteNarrowPanel;
            _uiNote.OnBtnMinClickEvent -= QuitNotePanel;
            _uiNote.OnNoteBtnLightEvent -= NoteBtnLight;
            _uiNoteNarrot.OnBtnMaxClickEvent -= EnterNotePanel;
            _uiNoteNarrot.OnBtnMaxClickEvent -= QuitNoteNarrowPanel;
            _uiNoteNarrot.OnNoteBtenLightEvent -= NoteBtnLight;
            _uiNote.Dispose();
            _uiNoteNarrot.Dispose();
        }
        /// <summary>
        /// 根据锚点输出缩放方向
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private ScaleDirection OutputPivot(Vector2 point)
        {
            // Maps a corner pivot to a scale direction: (0,0) is LeftAndBottom, (1,0)
            // RightAndBottom, (1,1) RightAndTop, (0,1) LeftAndTop; any other pivot, such as the
            // centre (0.5,0.5), stays none.
            ScaleDirection direction = ScaleDirection.none;

            if (point == new Vector2(0,0))
            {
                direction = ScaleDirection.LeftAndBottom;
            }
            else if (point == new Vector2(1, 0))
            {
                direction = ScaleDirection.RightAndBottom;
            }
            else if (point == new Vector2(1, 1))
            {
                direction = ScaleDirection.RightAndTop;
            }
            else if (point == new Vector2(0, 1))
            {
                direction = ScaleDirection.LeftAndTop;
            }

            return direction;
        }

        /// <summary>
        /// 进入简洁模式
        /// </summary>
        public void NarrowNotePanel()
        {
            // Acts only when the full panel is the visible, active entry. Quitting first takes the
            // full panel out of the list, so the narrow panel added next ends up at index 0.
            if (_curPlayNote.Count > 0 && _curPlayNote[0].name == "DlgNotePanel" && _curPlayNote[0].gameObject.activeSelf)
            {
                QuitNotePanel(_curNoteData);
                EnterNoteNarrowPanel(_curNoteData);
            }
        }

        /// <summary>
        /// 显示当前note属性信息
        /// </summary>
        /// <param name="data"></param>
        public void ShowCurNote(NoteData data = null)
        {
            // Needs non-null data and a panel already in play; a call with the default null does
            // nothing.
            if (_curPlayNote != null && _curPlayNote.Count > 0 && data!=null)
            {
                _curNoteData = data;
                _curPlayNote[0].gameObject.SetActive(true);
                // If the data belongs to the other panel, the current one is hidden and the list
                // is reset to hold only the data's panel.
                if (data.CurNotePanel != _curPlayNote[0])
                {
                    _curPlayNote[0].gameObject.SetActive(false);
                    data.CurNotePanel.gameObject.SetActive(true);
                    _curPlayNote.Clear();
                    _curPlayNote.Add(data.CurNotePanel);
                }
                if (_curPlayNote[0].name == "DlgNotePanel")
                {
                    // The static scale data may be null; when present it records the direction for
                    // the restored pivot, e.g. pivot (1,0) gives RightAndBottom.
                    if (NoteModel.NotePanel.NoteScaleData != null)
                    {
                        NoteModel.NotePanel.NoteScaleData.LastPivot = OutputPivot(data.Pivot);
                    }
                    var panelRect = _curPlayNote[0] as RectTransform;
                    // Pivot goes before anchoredPosition because anchoredPosition is the pivot's
                    // offset from the anchors; the saved position was taken with the saved pivot,
                    // so this order puts the panel back where it was.
                    panelRect.pivot = data.Pivot;
                    panelRect.anchoredPosition = data.AnchoredPos;
                    panelRect.sizeDelta = data.SizeDelta;
                    _uiNote.RefreshNoteData(data, true,true);//刷新当前的数据
                }
                else
                {
                    _uiNoteNarrot.RefreshNoteData(data,true,true);//刷新当前的数据
                }
            }
        }
        /// <summary>
        /// 刷新当前控件上的数据
        /// </summary>
        /// <param name="data"></param>
        public void RefreshCurNote(NoteData data = null)
        {
            // Routes the data to the model of the visible panel without touching _curNoteData or
            // panel geometry, unlike ShowCurNote; null data or an empty list does nothing.
            if (data != null && _curPlayNote.Count > 0)
            {
                if (_curPlayNote[0].name == "DlgNotePanel")
                {
                
                    _uiNote.RefreshNoteData(data, true, true);//刷新数据
                }
                else
                {
                    _uiNoteNarrot.RefreshNoteData(data, true,true);//刷新数据
                }
            }
        }
        /// <summary>
        /// 设置备注页面层级
        /// </summary>
        /// <param name="isFirstOrLast"></param>
        public void SetNoteLayer(bool isFirstOrLast)
        {
            // Sibling order sets draw order in Unity UI: the first sibling draws beneath its
            // siblings and the last draws on top of them.
            if (isFirstOrLast)
            {
                _viewRoot.SetAsFirstSibling();
            }
            else
            {
                _viewRoot.SetAsLastSibling();
            }
        }
        /// <summary>
        /// 撤回
        /// </summary>
        /// <param name="content"></param>
        public void Undo(string content)
        {
            // Index 0 of the play list must exist here. The passed text replaces the shared data's
            // text, then the visible model's UndoCount drops by one; at 0 the text and LastContent
            // are both emptied, so a count of 1 undone once leaves a blank note whatever content
            // was passed.
            if (_curNoteData != null)
            {
                _curNoteData.TextContent = content;
                if (_curPlayNote[0].name == "DlgNotePanel")
                {
                    if (_uiNote != null)
                    {
                        _uiNote.UndoCount--;
                        if (_uiNote.UndoCount == 0)
                        {
                            _curNoteData.TextContent = string.Empty;
                            _uiNote.LastContent = string.Empty;
                        }

                        _uiNote.IsAddUndoRedo = false;
                        _uiNote.RefreshNoteData(_curNoteData, false, false);
                    }
                }
                else
                {
                    if (_uiNoteNarrot != null)
                    {
                        _uiNoteNarrot.UndoCount--;
                        if (_uiNoteNarrot.UndoCount == 0)
                        {
                            _curNoteData.TextContent = string.Empty;
                            _uiNoteNarrot.LastContent = string.Empty;
                        }
                    }
                    _uiNoteNarrot.IsAddUndoRedo = false;
                    _uiNoteNarrot.RefreshNoteData(_curNoteData, false, false);
                }
            }
        }
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="content"></param>
        public void Redo(string content)
        {
            // Unlike Undo, UndoCount is left unchanged; only the given text is swapped in before
            // the visible model is refreshed.
            if (_curNoteData != null)
            {
                _curNoteData.TextContent = content;
                if (_curPlayNote[0].name == "DlgNotePanel")
                {
                    _uiNote.IsAddUndoRedo = false;
                    _uiNote.RefreshNoteData(_curNoteData, false, false);
                }
                else
                {
                    _uiNoteNarrot.IsAddUndoRedo = false;
                    _uiNoteNarrot.RefreshNoteData(_curNoteData, false, false);
                }
            }
        }

        /// <summary>
        /// 删除备注内容(当前页继续删除)
        /// </summary>
        public void DelNoteContent(string info)
        {
            // Does nothing without an open file and a current page.
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                // The string "DelCur" clears only the current page's note; any other value clears
                // every page.
                if (info == "DelCur")
                {
                    // The operation keeps the page's old note as its undo value and the empty text
                    // as its redo value, then goes to UndoRedoManager so it can be reversed.
                    UndoRedoNoteContent deleteOne = new UndoRedoNoteContent();
                    var contentUndo = FileManager.Instance.CurrentFile.CurrentPage.NoteContent;
                    deleteOne.UndoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, contentUndo);
                    _curNoteData.TextContent = string.Empty;
                    deleteOne.RedoNoteContent(FileManager.Instance.CurrentFile.CurrentPage, _curNoteData.TextContent);
                    UndoRedoManager.Instance.AddOperation(deleteOne);
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_DeleteNote_Confirm]);
                }
                else
                {
                    // One operation collects an undo/redo pair for every page, so a single undo
                    // restores all notes at once; with 3 pages it holds three pairs.
                    UndoRedoNoteContent deleteAll = new UndoRedoNoteContent();
                    for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
                    {
                        var pageTemp = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                        deleteAll.UndoNoteContent(pageTemp, pageTemp.NoteContent);
                        pageTemp.NoteContent = string.Empty;
                        deleteAll.RedoNoteContent(pageTemp, pageTemp.NoteContent);
                    }
                    UndoRedoManager.Instance.AddOperation(deleteAll);
                    // Re-read from the current page, which the loop has just emptied, so the
                    // shared data shows a blank note.
                    _curNoteData.TextContent = FileManager.Instance.CurrentFile.CurrentPage.NoteContent;
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_DeleteAllNote_Confirm]);
                }
                // Index 0 must exist. Under Unity object equality a destroyed panel compares equal
                // to null; then the current page note is cleared directly and the note button is
                // turned off instead of refreshing a model.
                if(_curPlayNote[0] != null)
                {
                    if (_curPlayNote[0].name == "DlgNotePanel")
                    {
                        _uiNote.RefreshNoteData(_curNoteData, true, false);
                    }
                    else
                    {
                        _uiNoteNarrot.RefreshNoteData(_curNoteData, true, false);
                    }
                }
                else
                {
                    FileManager.Instance.CurrentFile.CurrentPage.NoteContent = string.Empty;
                    NoteManager.Instance.RefreshNoteBtn(false);
                }
            }
        }
        
        /// <summary>
        /// 备注按键高亮
        /// </summary>
        /// <param name="isLight"></param>
        private void NoteBtnLight(bool isLight)
        {
            // Nothing is raised without an open file.
            if (FileManager.Instance.CurrentFile != null)
            {
                // With more than one page the all-notes event reports whether any page holds text;
                // the loop stops at the first such page, so the counter is only 0 or 1. For 3
                // pages with text only on the second, it stops at i = 1 and raises true. With one
                // page the model's flag is passed through.
                if (FileManager.Instance.CurrentFile.PageCount > 1)
                {
                    int noteContentCount = 0;
                    for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
                    {
                        var pageTemp = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                        if (pageTemp != null)
                        {
                            if (!string.IsNullOrEmpty(pageTemp.NoteContent))
                            {
                                noteContentCount++;
                                break;
                            }
                        }
                    }
                    if (noteContentCount > 0)
                    {
                        OnAllNoteBtnLigthEvent?.Invoke(true);
                    }
                    else
                    {
                        OnAllNoteBtnLigthEvent?.Invoke(false);
                    }
                }
                else
                {
                    OnAllNoteBtnLigthEvent?.Invoke(isLight);
                }

                // The single-note event always gets the model's flag, whatever the page scan
                // found.
                OnNoteBtnLightEvent?.Invoke(isLight);
            }
        }


        /// <summary>
        /// 收起按键状态
        /// </summary>
        /// <param name="isOn"></param>
        private void NoteHide(bool isOn)
        {
            // Relays the full panel's hide button state to this class's subscribers.
            OnBtnHideClickEvent?.Invoke(isOn);
        }

        /// <summary>
        /// 进入备注
        /// </summary>
        /// <param name="data"></param>
        private void EnterNotePanel(NoteData data)
        {
            // Appends the full panel only if absent; on the maximize event QuitNoteNarrowPanel
            // runs next and drops the narrow panel, leaving the full panel at index 0.
            // CurNotePanel is set on the data held before this call, which is then replaced by
            // data.
            if (_uiNote != null && _uiNote.Root != null && data != null)
            {
                if (_curPlayNote != null && !_curPlayNote.Contains(_uiNote.Root))
                {
                    _curPlayNote.Add(_uiNote.Root);
                    _curNoteData.CurNotePanel = _uiNote.Root;
                }
                // Restores the geometry EnterNoteNarrowPanel saved into the data, pivot first so
                // the saved anchored position means the same point.
                _uiNote.Root.pivot = data.Pivot;
                _uiNote.Root.anchoredPosition = data.AnchoredPos;
                _uiNote.Root.sizeDelta = data.SizeDelta;
                _uiNote.RefreshNoteData(data, true, false);
                _uiNote.Root.gameObject.SetActive(true); 
                _curNoteData = data;
            }

            // Logged on every call, even when the guard above skipped the switch.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_RebackDefaultSize]);
        }
        /// <summary>
        /// 退出备注
        /// </summary>
        /// <param name="data"></param>
        private void QuitNotePanel(NoteData data)
        {
            // Removes the full panel from the play list and hides it; null data makes this a
            // no-op.
            if (_uiNote != null && _uiNote.Root != null && data != null)
            {
                if (_curPlayNote != null && _curPlayNote.Contains(_uiNote.Root))
                {
                    _curPlayNote.Remove(_uiNote.Root);
                }
                _uiNote.Root.gameObject.SetActive(false);             
            }
        }

        /// <summary>
        /// 进入备注简洁框
        /// </summary>
        /// <param name="data"></param>
        private void EnterNoteNarrowPanel(NoteData data)
        {
            if (_uiNoteNarrot != null && _uiNoteNarrot.Root != null && _uiNote != null)
            {
                // Appends the narrow panel only if absent and records it as CurNotePanel on the
                // data held before the switch.
                if (_curPlayNote != null && !_curPlayNote.Contains(_uiNoteNarrot.Root))
                {
                    _curPlayNote.Add(_uiNoteNarrot.Root);
                    _curNoteData.CurNotePanel = _uiNoteNarrot.Root;
                }

                // Copies the full panel's current pivot, position and size into the data, so a
                // later EnterNotePanel with the same data puts the full panel back where the user
                // left it.
                data.Pivot = _uiNote.Root.pivot;
                data.AnchoredPos = _uiNote.Root.anchoredPosition;
                data.SizeDelta = _uiNote.Root.sizeDelta;

                _uiNoteNarrot.RefreshNoteData(data, true, false);
                _uiNoteNarrot.Root.gameObject.SetActive(true);
                _curNoteData = data;
            }

            // Logged on every call, under the same statistic key as EnterNotePanel.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_RebackDefaultSize]);
        }

        /// <summary>
        /// 退出备注简洁框
        /// </summary>
        /// <param name="data"></param>
        private void QuitNoteNarrowPanel(NoteData data)
        {
            // Unlike QuitNotePanel it needs no data; it only removes and hides the narrow panel.
            if (_uiNoteNarrot != null && _uiNoteNarrot.Root != null)
            {
                if (_curPlayNote != null && _curPlayNote.Contains(_uiNoteNarrot.Root))
                {
                    _curPlayNote.Remove(_uiNoteNarrot.Root);
                }

                _uiNoteNarrot.Root.gameObject.SetActive(false);               
            }
        }
        /// <summary>
        /// 刷新备注数据
        /// </summary>
        public void RefreshNoteData()
        {
            // Reloads the note text from the open file's current page and pushes it into the
            // visible model; the file, its current page and a panel in play must all exist.
            if (_curPlayNote.Count > 0)
            {
                _curNoteData.TextContent = FileManager.Instance.CurrentFile.CurrentPage.NoteContent;
                if (_uiNote != null || _uiNoteNarrot != null)
                {
                    if (_curPlayNote[0].name == "DlgNotePanel")
                    {
                        _uiNote.RefreshNoteData(_curNoteData, true, true);
                        // LastContent is set to the reloaded text so the model's last-known
                        // content matches the page, and the input field is taken out of editing.
                        _uiNote.LastContent = _curNoteData.TextContent;
                        _uiNote.DeactivateInputField();
                    }
                    else
                    {
                        _uiNoteNarrot.RefreshNoteData(_curNoteData, true, true);
                        _uiNoteNarrot.LastContent = _curNoteData.TextContent;
                        _uiNoteNarrot.DeactivateInputField();
                    }
                }
            }
        }
    }
}
