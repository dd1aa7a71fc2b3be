/*
 * Runs the note feature: the bottom-bar note toggles, their dropdown menu with the delete buttons,
 * and the floating note panel. It keeps one NoteData per open file so that each file's note text
 * and panel size, position, pivot and visibility carry over when the user moves between files.
 * EnterNote binds the UI and subscribes to FileManager's file and page events. Those handlers save
 * the outgoing file's layout through HideCurNote(file, true). They restore the incoming file's
 * state by opening the panel, calling RefreshCurNote with its NoteData and closing it again.
 * ChangeIcon is the single show/hide switch that every note toggle funnels into. The _firstCreate
 * flag lets the file-switch handler tell a switch caused by opening or creating a file from a
 * plain change of focus.
 */
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.Statistic;
using ND3DPPTCommon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Process-wide singleton reached through Instance. EnterNote must run before the panel
    /// methods, because they use the _noteView it creates.
    /// </summary>
    public class NoteManager
    {
        /// <summary>
        /// 备注按钮的根节点
        /// </summary>
        Transform noteHideRoot;
        /// <summary>
        /// 备注按钮常态
        /// </summary>
        Toggle togNoteHide;
        /// <summary>
        /// Images under the plain toggle's Background. Indices 1 and 2 are swapped as the hidden
        /// and shown states, and index 2 starts inactive.
        /// </summary>
        Image[] noteHideIcon;
        /// <summary>
        /// 备注按钮的下拉状态
        /// </summary>
        Toggle togArrowHide;
        /// <summary>
        /// Images under the plain dropdown arrow's Background. Index 2 is switched off at setup.
        /// </summary>
        Image[] noteHideArrow;
        /// <summary>
        /// 备注按钮高亮的根节点
        /// </summary>
        Transform noteLightRoot;
        /// <summary>
        /// 备注按钮高亮
        /// </summary>
        Toggle togNoteLight;
        /// <summary>
        /// Images under the highlighted toggle's Background, with indices 1 and 2 swapped in step
        /// with noteHideIcon.
        /// </summary>
        Image[] nodeLightIcon;
        /// <summary>
        /// 备注按钮高亮的下拉状态
        /// </summary>
        Toggle togArrowLight;
        /// <summary>
        /// Images under the highlighted dropdown arrow's Background. Index 2 is switched off at
        /// setup.
        /// </summary>
        Image[] noteLightArrow;
        /// <summary>
        /// 菜单栏父节点
        /// </summary>
        Transform noteMenuPanel;
        /// <summary>
        /// 菜单栏展示/隐藏备注的菜单按钮
        /// </summary>
        Toggle togShowOrHideNote;
        /// <summary>
        /// Images of the menu's show/hide entry, found with inactive children included. Indices 1
        /// and 2 mark whether a NotePanelView is open when the dropdown appears.
        /// </summary>
        Image[] menuIcon;
        /// <summary>
        /// 删除当前备注
        /// </summary>
        Button togDeleteCurNote;
        /// <summary>
        /// Label of the delete-current button. ChangeNoteBtn greys it out or darkens it along with
        /// the button's interactable state.
        /// </summary>
        Text delCurNotelabel;
        /// <summary>
        /// 删除所有备注
        /// </summary>
        Button togDeleteAllNote;
        /// <summary>
        /// Label of the delete-all button. ChangeDelAllNote greys it out or darkens it along with
        /// the button's interactable state.
        /// </summary>
        Text delAllNotelabel;

        /// <summary>
        /// Supplied by EnterNote. Its parent, not the container itself, becomes the parent of each
        /// opened note panel.
        /// </summary>
        Transform RightContainer;
        /// <summary>
        /// Created in EnterNote and set to null in ExitNote. Most public methods check it for null,
        /// so they do nothing once the feature has exited.
        /// </summary>
        DlgNoteView _noteView;

        /// <summary>
        /// Pending one-frame SetIcon job. The previous one is stopped before a new one replaces it,
        /// so stacked file events leave only the latest job in this field.
        /// </summary>
        Task _task;

        static NoteManager _instance = null;
        static object _locker = new object();
        public static NoteManager Instance
        {
            get
            {
                // Double-checked creation: the unlocked test avoids taking the lock once the
                // instance exists, and the test inside the lock stops two threads that both saw
                // null from each building an instance.
                if (_instance == null) lock (_locker)   if (_instance == null) _instance = new NoteManager();
                return _instance;
            }
        }

        string _info = string.Empty;

        /// <summary>
        /// Per-file note state keyed by FileInstance. An entry is added the first time a file's
        /// note is shown, hidden, opened or created, and removed when FileManager reports that file
        /// closed.
        /// </summary>
        Dictionary<FileInstance, NoteData> _curDirData = new Dictionary<FileInstance, NoteData>();

        /// <summary>
        /// Set by the open-start and create-completed handlers, and cleared by open-completed or by
        /// the next file switch. While it is true, the switch handler only resets the icons and
        /// skips restoring panel state.
        /// </summary>
        bool _firstCreate = false;

        /// <summary>
        /// Private so that the only instance is the one built by Instance.
        /// </summary>
        private NoteManager()
        { 
        
        }

        /// <summary>
        /// Binds the note UI under parent by fixed child names ("Note_Hide", "Note_Light",
        /// "NoteMenuPanel" and their "BtnNote", "BtnArrow", "Background" and "Label" children).
        /// Transform.Find returns null for a missing name, so the next member access would then
        /// throw. Each call adds listeners and FileManager handlers again, so it should be paired
        /// with one ExitNote.
        /// </summary>
        public void EnterNote(Transform parent, Transform RightContainer)
        {
            if (null == parent || null == RightContainer) return;

            noteHideRoot = parent.Find("Note_Hide");
            this.RightContainer = RightContainer;
            _noteView = new DlgNoteView();

            togNoteHide = noteHideRoot.Find("BtnNote").GetComponent<Toggle>();
            MouseHoverTip.AddMouseHoverTip(togNoteHide.gameObject, "备注 ( Alt+M )", TextAnchor.MiddleLeft, true);
            togNoteHide.gameObject.AddComponent<NoteTogListener>();
            noteHideIcon = togNoteHide.transform.Find("Background").GetComponentsInChildren<Image>();
            // Start in the hidden state: index 1 stays as the prefab has it and index 2 is turned
            // off. ChangeIcon later swaps the two.
            noteHideIcon[2].gameObject.SetActive(false);
            togNoteHide.onValueChanged.AddListener(ChangeIcon);

            togArrowHide = noteHideRoot.Find("BtnArrow").GetComponent<Toggle>();
            togArrowHide.gameObject.AddComponent<NoteTogListener>();
            noteHideArrow = togArrowHide.transform.Find("Background").GetComponentsInChildren<Image>();
            noteHideArrow[2].gameObject.SetActive(false);
            togArrowHide.onValueChanged.AddListener(ChangeHideArrow);

            noteLightRoot = parent.Find("Note_Light");
            togNoteLight = noteLightRoot.Find("BtnNote").GetComponent<Toggle>();
            togNoteLight.gameObject.AddComponent<NoteTogListener>();
            MouseHoverTip.AddMouseHoverTip(togNoteLight.gameObject, "备注 ( Alt+M )", TextAnchor.MiddleLeft, true);
            nodeLightIcon = togNoteLight.transform.Find("Background").GetComponentsInChildren<Image>();
            nodeLightIcon[2].gameObject.SetActive(false);
            togNoteLight.onValueChanged.AddListener(ChangeIcon);

            togArrowLight = noteLightRoot.Find("BtnArrow").GetComponent<Toggle>();
            togArrowLight.gameObject.AddComponent<NoteTogListener>();
            noteLightArrow = togArrowLight.transform.Find("Background").GetComponentsInChildren<Image>();
            noteLightArrow[2].gameObject.SetActive(false);
            togArrowLight.onValueChanged.AddListener(ChangeLightArrow);
            // Only the plain note button is visible at first. ChangeNoteBtn swaps in the
            // highlighted root when the current page has note text.
            noteLightRoot.gameObject.SetActive(false);

            noteMenuPanel = parent.Find("NoteMenuPanel");
            noteMenuPanel.gameObject.SetActive(false);
            noteMenuPanel.gameObject.AddComponent<NoteMenuListener>();

            togShowOrHideNote = noteMenuPanel.Find("ShowOrHideNote").GetComponent<Toggle>();
            togShowOrHideNote.gameObject.AddComponent<NoteTogListener>();
            menuIcon = togShowOrHideNote.transform.Find("Background").GetComponentsInChildren<Image>(true);
            menuIcon[2].gameObject.SetActive(false);
            togShowOrHideNote.onValueChanged.AddListener(ChangeIcon);

            togDeleteCurNote = noteMenuPanel.Find("DeleteCurNote").GetComponent<Button>();
            delCurNotelabel = noteMenuPanel.Find("DeleteCurNote/Label").GetComponent<Text>();
            togDeleteCurNote.onClick.AddListener(ShowDelCurWindows);
            // Both delete buttons start disabled. ChangeNoteBtn and ChangeDelAllNote enable them
            // once a note exists.
            togDeleteCurNote.interactable = false;

            togDeleteAllNote = noteMenuPanel.Find("DeleteAllNote").GetComponent<Button>();
            delAllNotelabel = noteMenuPanel.Find("DeleteAllNote/Label").GetComponent<Text>();
            togDeleteAllNote.onClick.AddListener(ShowDelAllWindows);
            togDeleteAllNote.interactable = false;

            // These six handlers keep _curDirData and the panel in step with file open, create,
            // switch and close and with page changes. ExitNote removes the same six.
            FileManager.Instance.OnFileOpenCompeleted += Instance_OnFileOpenCompeleted;
            FileManager.Instance.OnFileOpenStart += Instance_OnFileOpenStart;
            FileManager.Instance.OnFileCloseCompeleted += Instance_OnFileCloseCompeleted;
            FileManager.Instance.OnFileCreateCompeleted += Instance_OnFileCreateCompeleted;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnSwitchPage += OnSwitchPage;
        }

        /// <summary>
        /// Detaches every FileManager handler that EnterNote added and drops the view. The toggle
        /// listeners and the UI references stay as they were.
        /// </summary>
        public void ExitNote()
        {
            FileManager.Instance.OnFileOpenCompeleted -= Instance_OnFileOpenCompeleted;
            FileManager.Instance.OnFileOpenStart -= Instance_OnFileOpenStart;
            FileManager.Instance.OnFileCreateCompeleted -= Instance_OnFileCreateCompeleted;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnFileCloseCompeleted -= Instance_OnFileCloseCompeleted;
            FileManager.Instance.OnSwitchPage -= OnSwitchPage;

            _noteView = null;
        }

        /// <summary>
        /// Opens the NotePanelView dialog and binds _noteView to its transform. It then moves the
        /// panel under RightContainer's parent, keeping local layout because worldPositionStays is
        /// false. The callback, when given, usually subscribes the view's events. Calling this
        /// before EnterNote, or after ExitNote, throws on _noteView.
        /// </summary>
        public void OpenNotePanel(Action<DlgNoteView> callback)
        {
            NotePanelView notePanel = UIManager.Instance.Open<NotePanelView>();
            _noteView.OnEnter(notePanel.transform);
            notePanel.transform.SetParent(RightContainer.parent, false);

            if (null != callback && null != _noteView)
            {
                callback(_noteView);
            }
        }

        /// <summary>
        /// Closes the NotePanelView dialog first, then hands the view to the callback. That
        /// callback detaches the events added in OpenNotePanel and calls OnExit.
        /// </summary>
        public void CloseNotePanel(Action<DlgNoteView> callback)
        {
            UIManager.Instance.Close<NotePanelView>();

            if (null != callback && null != _noteView)
            {
                callback(_noteView);
            }
        }

        /// <summary>
        /// Shows the note panel for file. The panel is wired to ChangeNoteBtn, ChangeDelAllNote and
        /// ChangeIcon, and shows the file's stored NoteData, or a new NoteData if the file is not
        /// yet tracked. TextContent is reloaded from the current page each time, so the panel shows
        /// the page's note and not a stale copy. Nothing happens when file or its current page is
        /// null.
        /// </summary>
        public void ShowCurNote(FileInstance file)
        {
            if (null != file && null != file.CurrentPage)
            {
                OpenNotePanel(curNoteView =>
                {
                    curNoteView.OnNoteBtnLightEvent += ChangeNoteBtn;
                    curNoteView.OnAllNoteBtnLigthEvent += ChangeDelAllNote;
                    curNoteView.OnBtnHideClickEvent += ChangeIcon;
                    if (_curDirData.ContainsKey(file))
                    {
                        _curDirData[file].TextContent = file.CurrentPage.NoteContent;
                        curNoteView.ShowCurNote(_curDirData[file]);
                    }
                    else
                    {
                        NoteData data = new NoteData() { CurNotePanel = NoteModel.NotePanel.Root, TextContent = file.CurrentPage.NoteContent };
                        _curDirData.Add(file, data);
                        curNoteView.ShowCurNote(data);
                    }
                    // Passes false to the view's layer setter after the note is shown. Its effect
                    // lives in DlgNoteView.
                    SetNoteLayer(false);
                });
            }
        }

        /// <summary>
        /// Saves the open panel's layout for file into its NoteData. The saved fields are size,
        /// anchored position, pivot, whether CurPlayNote[0] is active, and the page text. With
        /// isSave false it also re-applies that data and closes the panel. With isSave true the
        /// panel stays open, which the file-event handlers use to save the outgoing file's state.
        /// Nothing happens unless both panel roots exist, which in practice means the panel is
        /// open.
        /// </summary>
        public void HideCurNote(FileInstance file, bool isSave = false)
        {
            if (null != _noteView && null != NoteModel.NotePanel.Root && null != NoteNarrowModel.NoteNarrowPanel.Root)
            {
                if (null != file)
                {
                    if (_curDirData.ContainsKey(file))
                    {
                        _curDirData[file].SizeDelta = NoteModel.NotePanel.Root.sizeDelta;
                        _curDirData[file].AnchoredPos = NoteModel.NotePanel.Root.anchoredPosition;
                        // Reads index 0 of CurPlayNote, so the view must hold at least one entry
                        // when the panel is open.
                        _curDirData[file].IsShow = _noteView.CurPlayNote[0].gameObject.activeSelf;
                        _curDirData[file].CurNotePanel = _noteView.CurPlayNote[0];
                        _curDirData[file].TextContent = file.CurrentPage.NoteContent;
                        _curDirData[file].Pivot = NoteModel.NotePanel.Root.pivot;
                        if (!isSave)
                        {
                            _noteView.RefreshCurNote(_curDirData[file]);
                            CloseNotePanel(curNoteView =>
                            {
                                curNoteView.OnNoteBtnLightEvent -= ChangeNoteBtn;
                                curNoteView.OnAllNoteBtnLigthEvent -= ChangeDelAllNote;
                                curNoteView.OnBtnHideClickEvent -= ChangeIcon;
                                curNoteView.OnExit();
                            });
                        }
                    }
                    else
                    {
                        // The file is not tracked yet. An entry is stored only while FileManager
                        // still has files open, but the panel is refreshed and closed either way.
                        NoteData data = new NoteData() { CurNotePanel = NoteModel.NotePanel.Root };
                        if (FileManager.Instance.FileCount > 0)
                        {
                            if (null != file.CurrentPage)
                            {
                                data.TextContent = file.CurrentPage.NoteContent;
                            }
                            _curDirData.Add(file, data);
                        }

                        _noteView.RefreshCurNote(data);
                        CloseNotePanel(curNoteView =>
                        {
                            curNoteView.OnNoteBtnLightEvent -= ChangeNoteBtn;
                            curNoteView.OnAllNoteBtnLigthEvent -= ChangeDelAllNote;
                            curNoteView.OnBtnHideClickEvent -= ChangeIcon;
                            curNoteView.OnExit();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the view when it exists. The same false value is used by ShowCurNote.
        /// </summary>
        public void SetNoteLayer(bool isFirstOrLast)
        {
            if (null != _noteView)
            {
                _noteView.SetNoteLayer(isFirstOrLast);
            }
        }

        /// <summary>
        /// Runs only while both panel roots exist and the view is present.
        /// </summary>
        public void NarrowNotePanel()
        {
            if (null != NoteModel.NotePanel.Root && null != NoteNarrowModel.NoteNarrowPanel.Root && null != _noteView)
            {
                _noteView.NarrowNotePanel();
            }
        }

        /// <summary>
        /// Keyboard shortcut handler (the tooltips name Alt+M). If the panel is open,
        /// ChangeIcon(true) hides it; otherwise ChangeIcon(false) shows it, so each press flips the
        /// state.
        /// </summary>
        public void KeyBoardShowNote()
        {
            if (null != NoteModel.NotePanel.Root && null != NoteNarrowModel.NoteNarrowPanel.Root)
            {
                ChangeIcon(true);
            }
            else
            {
                ChangeIcon(false);
            }
        }

        /// <summary>
        /// Both undo and redo hand the stored text to the view and do nothing after ExitNote.
        /// </summary>
        public void Undo(string undoContent)
        {
            if (null != _noteView)
            {
                _noteView.Undo(undoContent);
            }
        }

        public void Redo(string undoContent)
        {
            if (null != _noteView)
            {
                _noteView.Redo(undoContent);
            }
        }

        /// <summary>
        /// Updates both delete buttons and the note button. For a file with several pages,
        /// delete-all is enabled if any page has note text, and the scan stops at the first such
        /// page, so count ends at 0 or 1. Example: with three pages where only page 2 has text and
        /// page 1 is current with isLight false, delete-all is enabled while delete-current is
        /// greyed out and the plain button shows. For a single-page file, isLight alone decides
        /// both. Nothing happens without a current file.
        /// </summary>
        public void RefreshNoteBtn(bool isLight)
        {
            if (null != FileManager.Instance.CurrentFile)
            {
                if (FileManager.Instance.CurrentFile.PageCount > 1)
                {
                    int count = 0;

                    for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
                    {
                        PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);

                        if (null != page)
                        {
                            if (!string.IsNullOrEmpty(page.NoteContent))
                            {
                                count += 1;
                                break;
                            }
                        }
                    }

                    if (count > 0)
                    {
                        ChangeDelAllNote(true);
                    }
                    else
                    {
                        ChangeDelAllNote(false);
                    }
                }
                else
                {
                    ChangeDelAllNote(isLight);
                }
                
                ChangeNoteBtn(isLight);
            }
        }

        /// <summary>
        /// Closes whichever dropdown arrow is visible. Setting isOn to false on a Unity Toggle
        /// fires onValueChanged, which runs ChangeHideArrow or ChangeLightArrow and hides the menu
        /// panel.
        /// </summary>
        public void RefreshMenu()
        {
            if (null != togArrowLight && togArrowLight.gameObject.activeSelf)
            {
                togArrowLight.isOn = false;
            }
            if (null != togArrowHide && togArrowHide.gameObject.activeSelf)
            {
                togArrowHide.isOn = false;
            }
        }

        /// <summary>
        /// Plain arrow's handler. On opening, it sets the menu's show/hide icon to index 2 when a
        /// NotePanelView already exists and to index 1 otherwise, then shows the menu. On closing,
        /// it hides the menu. ChangeLightArrow does the same for the highlighted arrow.
        /// </summary>
        void ChangeHideArrow(bool isOn)
        {
            if (isOn)
            {
                if (null != UIManager.Instance.GetExistDlg<NotePanelView>())
                {
                    if (null != menuIcon[1] && null != menuIcon[2])
                    {
                        menuIcon[2].gameObject.SetActive(true);
                        menuIcon[1].gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (null != menuIcon[1] && null != menuIcon[2])
                    {
                        menuIcon[1].gameObject.SetActive(true);
                        menuIcon[2].gameObject.SetActive(false);
                    }
                }

                noteMenuPanel.gameObject.SetActive(true);
            }
            else
            {
                noteMenuPanel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Same as ChangeHideArrow, for the highlighted arrow, so the menu looks the same whichever
        /// note button is visible.
        /// </summary>
        void ChangeLightArrow(bool isOn)
        {
            if (isOn)
            {
                if (null != UIManager.Instance.GetExistDlg<NotePanelView>())
                {
                    if (null != menuIcon[1] && null != menuIcon[2])
                    {
                        menuIcon[2].gameObject.SetActive(true);
                        menuIcon[1].gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (null != menuIcon[1] && null != menuIcon[2])
                    {
                        menuIcon[1].gameObject.SetActive(true);
                        menuIcon[2].gameObject.SetActive(false);
                    }
                }

                noteMenuPanel.gameObject.SetActive(true);
            }
            else
            {
                noteMenuPanel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Central show/hide switch: isOn true hides the note and false shows it. Setting a
        /// Toggle's isOn fires onValueChanged, and all three toggles call this method. So the first
        /// toggle that differs is set, which re-enters here, and the chain repeats until all three
        /// match isOn. Only that innermost call reaches the final branch, so the icon swap and the
        /// show or hide run once. Outer calls return without doing more.
        /// </summary>
        void ChangeIcon(bool isOn)
        {
            if (null != togNoteHide && togNoteHide.isOn != isOn)
            {
                togNoteHide.isOn = isOn;
            }
            else if (null != togNoteLight && togNoteLight.isOn != isOn)
            {
                togNoteLight.isOn = isOn;
            }
            else if (null != togShowOrHideNote && togShowOrHideNote.isOn != isOn)
            {
                togShowOrHideNote.isOn = isOn;
            }
            else
            {
                // Hiding: icon 1 shows, the current file's layout is saved and the panel closed,
                // and then RefreshMenu closes any open dropdown.
                if (isOn)
                {
                    if (null != noteHideIcon[1] && null != noteHideIcon[2])
                    {
                        noteHideIcon[1].gameObject.SetActive(true);
                        noteHideIcon[2].gameObject.SetActive(false);
                    }
                    if (null != nodeLightIcon[1] && null != nodeLightIcon[2])
                    {
                        nodeLightIcon[1].gameObject.SetActive(true);
                        nodeLightIcon[2].gameObject.SetActive(false);
                    }
                    HideCurNote(FileManager.Instance.CurrentFile);
                }
                else
                {
                    if (null != noteHideIcon[1] && null != noteHideIcon[2])
                    {
                        noteHideIcon[2].gameObject.SetActive(true);
                        noteHideIcon[1].gameObject.SetActive(false);
                    }
                    if (null != nodeLightIcon[1] && null != nodeLightIcon[2])
                    {
                        nodeLightIcon[2].gameObject.SetActive(true);
                        nodeLightIcon[1].gameObject.SetActive(false);
                    }
                    ShowCurNote(FileManager.Instance.CurrentFile);
                }
                RefreshMenu();
            }
        }

        /// <summary>
        /// Highlighted or plain note button. Lit means the current page has note text: the
        /// Note_Light root shows, and delete-current is darkened and enabled. Otherwise the
        /// Note_Hide root shows, and delete-current is greyed out and disabled.
        /// </summary>
        void ChangeNoteBtn(bool isLight)
        {
            if (null != noteLightRoot && null != noteHideRoot && null != delCurNotelabel)
            {
                if (isLight)
                {
                    noteLightRoot.gameObject.SetActive(true);
                    noteHideRoot.gameObject.SetActive(false);
                    delCurNotelabel.color = new Color32(49, 61, 73, 255);
                    togDeleteCurNote.interactable = true;
                }
                else
                {
                    noteHideRoot.gameObject.SetActive(true);
                    noteLightRoot.gameObject.SetActive(false);
                    delCurNotelabel.color = new Color32(190, 190, 190, 255);
                    togDeleteCurNote.interactable = false;
                }
            }
        }

        /// <summary>
        /// Darkens and enables the delete-all button when isLight is true, and greys it out and
        /// disables it otherwise.
        /// </summary>
        void ChangeDelAllNote(bool isLight)
        {
            if (null != delAllNotelabel && null != delAllNotelabel)
            {
                if (isLight)
                {
                    delAllNotelabel.color = new Color32(49, 61, 73, 255);
                    togDeleteAllNote.interactable = true;
                }
                else
                {
                    delAllNotelabel.color = new Color32(190, 190, 190, 255);
                    togDeleteAllNote.interactable = false;
                }
            }
        }

        /// <summary>
        /// Opens the confirmation popup in "DelCur" mode and hooks the view's DelNoteContent to its
        /// confirm event, then closes the dropdown. The statistic event is sent even when the popup
        /// fails to open.
        /// </summary>
        void ShowDelCurWindows()
        {
            string state = "DelCur";
            DlgPopupWindowView view = UIManager.Instance.Open<DlgPopupWindowView>();
            if (null != view)
            {
                view.ShowCurWindow(state);
                view.OnConfirmEvent += _noteView.DelNoteContent;
                RefreshMenu();
            }

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_DeleteNote]);
        }

        /// <summary>
        /// Same as ShowDelCurWindows, in "DelAll" mode, with its own statistic event.
        /// </summary>
        void ShowDelAllWindows()
        {
            string state = "DelAll";
            DlgPopupWindowView view = UIManager.Instance.Open<DlgPopupWindowView>();
            if (null != view)
            {
                view.ShowAllWindow(state);
                view.OnConfirmEvent += _noteView.DelNoteContent;
                RefreshMenu();
            }

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_Note_DeleteAllNote]);
        }

        /// <summary>
        /// Waits one frame, then runs ChangeIcon. The file handlers use it to put the toggles into
        /// the hidden state after the panel has been opened and closed within the same frame.
        /// </summary>
        IEnumerator SetIcon(bool isOn)
        {
            yield return null;
            ChangeIcon(isOn);
        }

        /// <summary>
        /// On a change of focus to a tracked file with a page, it saves or marks the old file's
        /// panel state and then restores the new file's visibility. If the old file's first note
        /// entry is null it is marked hidden; otherwise its layout is saved while the panel stays
        /// open. While _firstCreate is set, only the flag is cleared and the icons reset. If the
        /// new file is untracked, the dictionary is empty and files remain, the old file gets a
        /// fresh entry. Exceptions are logged, not thrown.
        /// </summary>
        void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            if (null != FileManager.Instance.CurrentFile && null != _curDirData && null != _noteView)
            {
                try
                {
                    if (_curDirData.ContainsKey(FileManager.Instance.CurrentFile))
                    {
                        //新建和打开文件是不进入该流程的,只有页面聚焦才会进入该流程
                        if (null != FileManager.Instance.CurrentFile.CurrentPage && _firstCreate == false)
                        {
                            // Only when the view holds entries, because CurPlayNote[0] is read
                            // below.
                            if (_noteView.CurPlayNote.Count > 0)
                            {
                                //文件切换时将备注框设置为隐藏
                                if (null == _noteView.CurPlayNote[0] && _curDirData.ContainsKey(e.OldFile))
                                {
                                    _curDirData[e.OldFile].IsShow = false;
                                }
                                else if (null != _noteView.CurPlayNote[0] && _curDirData.ContainsKey(e.OldFile))
                                {
                                    //设置当前备注面板的隐藏状态
                                    HideCurNote(e.OldFile, true);
                                }
                            }

                            // The new file had its note visible, so the panel is closed and then
                            // reopened through ChangeIcon(false). ChangeIcon calls ShowCurNote,
                            // which loads the new file's stored NoteData.
                            if (_curDirData[FileManager.Instance.CurrentFile].IsShow)
                            {
                                //隐藏当前备注面板

                                CloseNotePanel(curNoteView =>
                                {
                                    curNoteView.OnNoteBtnLightEvent -= ChangeNoteBtn;
                                    curNoteView.OnAllNoteBtnLigthEvent -= ChangeDelAllNote;
                                    curNoteView.OnBtnHideClickEvent -= ChangeIcon;
                                    curNoteView.OnExit();
                                    ChangeIcon(false);
                                });

                            }
                            else
                            {
                                // The new file's note was hidden. Opening, refreshing and closing
                                // applies its NoteData to the view without leaving the panel up.
                                // The one-frame SetIcon(true) then puts the toggles in the hidden
                                // state.
                                OpenNotePanel(curNoteView =>
                                {
                                    curNoteView.OnNoteBtnLightEvent += ChangeNoteBtn;
                                    curNoteView.OnAllNoteBtnLigthEvent += ChangeDelAllNote;
                                    curNoteView.OnBtnHideClickEvent += ChangeIcon;
                                });

                                _noteView.RefreshCurNote(_curDirData[FileManager.Instance.CurrentFile]);

                                CloseNotePanel(curNoteView =>
                                {
                                    curNoteView.OnNoteBtnLightEvent -= ChangeNoteBtn;
                                    curNoteView.OnAllNoteBtnLigthEvent -= ChangeDelAllNote;
                                    curNoteView.OnBtnHideClickEvent -= ChangeIcon;
                                    curNoteView.OnExit();
                                });

                                if (null != _task) { _task.Stop(); }

                                _task = Task.CreateTask(SetIcon(true), true);
                            }
                        }
                        else
                        {
                            // A switch that follows an open or create: the flag is consumed so the
                            // next switch is treated as a normal change of focus.
                            _firstCreate = false;
                            if (null != _task) { _task.Stop(); }

                            _task = Task.CreateTask(SetIcon(true), true);
                        }
                    }
                    else if (_curDirData.Count == 0 && FileManager.Instance.FileCount > 0 && null != e.OldFile)
                    {
                        //当其它文件被删除时
                        _firstCreate = false;

                        // Entry for the old file, marked as a NoteModel type and otherwise left at
                        // default values.
                        NoteData data = new NoteData
                        {
                            CurNoteType = typeof(NoteModel)
                        };
                        _curDirData.Add(e.OldFile, data);
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("## NoteManager ## Method Instance_OnFileSwitchCompeleted Error!!" + ex);
                }
            }
        }

        /// <summary>
        /// Before another file opens, the current file's panel layout is saved while the panel
        /// stays open, and _firstCreate is set so the coming switch event skips its restore step.
        /// It also re-enables the note toggle and arrow, which are disabled once the last file
        /// closes. Exceptions are logged.
        /// </summary>
        void Instance_OnFileOpenStart(object sender, FileOpenStartEventArgs e)
        {
            try
            {
                if (null != FileManager.Instance.CurrentFile && null != _curDirData && null != _noteView)
                {
                    if (FileManager.Instance.CurrentFile != e.File)
                    {
                        //隐藏当前备注内容
                        if (_curDirData.ContainsKey(FileManager.Instance.CurrentFile))
                        {
                            HideCurNote(FileManager.Instance.CurrentFile, true);
                        }
                    }
                    _firstCreate = true;
                }
                else if (null == FileManager.Instance.CurrentFile && null == e.File)
                {
                    _firstCreate = true;
                }

                if (null != togNoteHide && null != togArrowHide)
                {
                    if (!togArrowHide.interactable)
                    {
                        togArrowHide.interactable = true;
                    }
                    if (!togNoteHide.interactable)
                    {
                        togNoteHide.interactable = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("## NoteManager ## Method Instance_OnFileOpenStart Error!!" + ex);
            }
        }

        /// <summary>
        /// Saves the current file's layout, then handles the new file. If the new file has no page
        /// yet and is untracked, it gets a NoteData tied to the open panel, which is applied and
        /// the panel closed; without an open panel, only _firstCreate is set. The note toggle and
        /// arrow are re-enabled. Nothing runs unless there is a current file, a new file and a
        /// view.
        /// </summary>
        void Instance_OnFileCreateCompeleted(object sender, FileCreateEventArgs e)
        {
            if (null != FileManager.Instance.CurrentFile && null != _curDirData && null != e.File && null != _noteView)
            {
                HideCurNote(FileManager.Instance.CurrentFile, true);

                if (e.File.CurrentPage == null && !_curDirData.ContainsKey(e.File))
                {
                    if (null != NoteModel.NotePanel.Root && null != NoteNarrowModel.NoteNarrowPanel.Root)
                    {
                        NoteData data = new NoteData() { CurNotePanel = NoteModel.NotePanel.Root };
                        _curDirData.Add(e.File, data);
                        _noteView.RefreshCurNote(data);

                        CloseNotePanel(curNoteView =>
                        {
                            curNoteView.OnNoteBtnLightEvent -= ChangeNoteBtn;
                            curNoteView.OnAllNoteBtnLigthEvent -= ChangeDelAllNote;
                            curNoteView.OnBtnHideClickEvent -= ChangeIcon;
                            curNoteView.OnExit();
                        });
                    }
                    _firstCreate = true;
                }

                if (null != togNoteHide && null != togArrowHide)
                {
                    if (!togArrowHide.interactable)
                    {
                        togArrowHide.interactable = true;
                    }
                    if (!togNoteHide.interactable)
                    {
                        togNoteHide.interactable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Forgets the closed file's note state. When no files remain, the panel is closed, or the
        /// view is cleared with an empty NoteData if the panel was not open, and the note toggle
        /// and arrow are disabled. When files remain, a tracked current file keeps the panel as it
        /// is; otherwise the panel is closed.
        /// </summary>
        void Instance_OnFileCloseCompeleted(object sender, FileCloseEventArgs e)
        {
            try
            {
                if (null != _curDirData && null != e.File)
                {
                    if (_curDirData.ContainsKey(e.File))
                    {
                        _curDirData.Remove(e.File);
                    }
                }

                if (FileManager.Instance.FileCount <= 0)
                {
                    if (null != NoteModel.NotePanel.Root && null != NoteNarrowModel.NoteNarrowPanel.Root)
                    {
                        // ChangeIcon(true) sets the toggles to the hidden state before the panel
                        // is closed directly. The HideCurNote that ChangeIcon reaches returns
                        // early when the current file is null.
                        ChangeIcon(true);
                        CloseNotePanel(curNoteView =>
                        {
                            curNoteView.OnNoteBtnLightEvent -= ChangeNoteBtn;
                            curNoteView.OnAllNoteBtnLigthEvent -= ChangeDelAllNote;
                            curNoteView.OnBtnHideClickEvent -= ChangeIcon;
                            curNoteView.OnExit();
                        });
                    }
                    else
                    {
                        // No panel is open, so one is opened only to load an empty NoteData into
                        // the view and then closed, leaving the view clear.
                        NoteData data = new NoteData();
                        OpenNotePanel(curNoteView =>
                        {
                            curNoteView.OnNoteBtnLightEvent += ChangeNoteBtn;
                            curNoteView.OnAllNoteBtnLigthEvent += ChangeDelAllNote;
                            curNoteView.OnBtnHideClickEvent += ChangeIcon;
                        });
                        _noteView.RefreshCurNote(data);
                        CloseNotePanel(curNoteView =>
                        {
                            curNoteView.OnNoteBtnLightEvent -= ChangeNoteBtn;
                            curNoteView.OnAllNoteBtnLigthEvent -= ChangeDelAllNote;
                            curNoteView.OnBtnHideClickEvent -= ChangeIcon;
                            curNoteView.OnExit();
                        });
                    }

                    if (null != togNoteHide && null != togArrowHide)
                    {
                        togArrowHide.interactable = false;
                        togNoteHide.interactable = false;
                    }
                }
                else
                {
                    if (null != FileManager.Instance.CurrentFile && _curDirData.ContainsKey(FileManager.Instance.CurrentFile))
                    {
                        return;
                    }

                    CloseNotePanel(curNoteView =>
                    {
                        curNoteView.OnNoteBtnLightEvent -= ChangeNoteBtn;
                        curNoteView.OnAllNoteBtnLigthEvent -= ChangeDelAllNote;
                        curNoteView.OnBtnHideClickEvent -= ChangeIcon;
                        curNoteView.OnExit();
                    });
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("## NoteManager ## Method Instance_OnFileCloseCompeleted Error!!" + ex);
            }
        }

        /// <summary>
        /// After a successful open of the current file, it clears _firstCreate and creates a
        /// NoteData from the page's note text if the file is untracked. It then applies the data
        /// through the open, refresh and close sequence and schedules SetIcon(true) for the next
        /// frame. An open that failed, that is for another file, or that has no current page is
        /// ignored.
        /// </summary>
        void Instance_OnFileOpenCompeleted(object sender, FileOpenedEventArgs e)
        {
            try
            {
                if (e.Result && e.File == FileManager.Instance.CurrentFile && null != e.File.CurrentPage)
                {
                    _firstCreate = false;

                    if (!_curDirData.ContainsKey(e.File))
                    {
                        NoteData data = new NoteData
                        {
                            CurNoteType = typeof(NoteModel),
                            TextContent = e.File.CurrentPage.NoteContent
                        };
                        _curDirData.Add(e.File, data);
                    }

                    OpenNotePanel(curNoteView =>
                    {
                        curNoteView.OnNoteBtnLightEvent += ChangeNoteBtn;
                        curNoteView.OnAllNoteBtnLigthEvent += ChangeDelAllNote;
                        curNoteView.OnBtnHideClickEvent += ChangeIcon;
                    });

                    _noteView.RefreshCurNote(_curDirData[e.File]);

                    CloseNotePanel(curNoteView =>
                    {
                        curNoteView.OnNoteBtnLightEvent -= ChangeNoteBtn;
                        curNoteView.OnAllNoteBtnLigthEvent -= ChangeDelAllNote;
                        curNoteView.OnBtnHideClickEvent -= ChangeIcon;
                        curNoteView.OnExit();
                    });

                    if (null != _task) { _task.Stop(); }

                    _task = Task.CreateTask(SetIcon(true), true);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("## NoteManager ## Method Instance_OnFileOpenCompeleted Error!!" + ex);
            }
        }

        /// <summary>
        /// On a page change within the current tracked file, an open panel refreshes its own data.
        /// Otherwise only the note button highlight is updated, lit when the new page has note
        /// text. Untracked files and other files are ignored, and exceptions are logged.
        /// </summary>
        void OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            try
            {
                if (e.File == FileManager.Instance.CurrentFile && null != e.File && null != e.File.CurrentPage && null != _noteView)
                {
                    if (_curDirData.ContainsKey(e.File))
                    {
                        if (null != NoteModel.NotePanel.Root && null != NoteNarrowModel.NoteNarrowPanel.Root)
                        {
                            _noteView.RefreshNoteData();
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(e.File.CurrentPage.NoteContent))
                            {
                                RefreshNoteBtn(false);
                            }
                            else
                            {
                                RefreshNoteBtn(true);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("## DlgNoteView ## Method OnSwitchPage Error!!" + ex);
            }
        }
    }
}
