/*
 * Decides, per open file, whether the parse-report tip dialog should be visible, and shows or
 * hides that one shared dialog as files render, switch and close. Init subscribes to file, render
 * and state events and creates _needShowDic, so it must run before any event arrives. Release
 * unsubscribes, releases the three per-file item-manager types, closes both report dialogs and
 * clears the upload queue. When rendering completes, the animation and other-element data go into
 * per-file item managers, their answers set the file's flag, and the view follows the flag only
 * for the current file. Showing waits in _editModelCallback until the app is in the Edit state.
 */
using System;
using System.Collections.Generic;
using Autofac;

using UnityEngine;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using SylaTec;
using SylaTec.LO;

namespace EltaTix
{
    /// <summary>
    /// Registered as a singleton, so every file shares this one flag table and one tip dialog.
    /// </summary>
    [Register(Singleton = true)]
    public class ParseReportManager
    {
        private Dictionary<string, bool> _needShowDic; //记录当前打开的文件是否需要弹出解析报告提示框

        /// <summary>
        /// Opened lazily by the show action and reset to null when the dialog is closed, so the
        /// next show opens a new one through UIManager.
        /// </summary>
        private DlgParseReportTip _dlg;
        /// <summary>
        /// Pending show action: ShowView sets it, entering Edit runs and clears it, and HideView
        /// clears it so a later switch to Edit cannot reopen a tip that was hidden meanwhile.
        /// </summary>
        private Action _editModelCallback;

        public void Init()
        {
            FileManager.Instance.OnFileCloseCompeleted += OnFileCloseCompleted;
            FileManager.Instance.OnFileSwitchCompeleted += OnFileSwitchCompleted;
            LORenderProgressManager.OnAddRenderItemCompletedEvent += OnAddRenderItemCompleted;
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransitionEvent;
            _needShowDic = new Dictionary<string, bool>();
        }

        public void Release()
        {
            FileManager.Instance.OnFileCloseCompeleted -= OnFileCloseCompleted;
            FileManager.Instance.OnFileSwitchCompeleted -= OnFileSwitchCompleted;
            LORenderProgressManager.OnAddRenderItemCompletedEvent -= OnAddRenderItemCompleted;
            ParseReportItemMgrBase<ParseReportFontItemMgr>.Release();
            ParseReportItemMgrBase<ParseReportAnimItemMgr>.Release();
            ParseReportItemMgrBase<ParseReportOtherItemMgr>.Release();
            UIManager.Instance.Close<DlgParseReportTip>();
            UIManager.Instance.Close<DlgParseReportDetail>();
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransitionEvent;
            _needShowDic?.Clear();
            _editModelCallback = null;
            _dlg = null;
            DlgUploadPPT.ClearUploadQueue();
            DlgUploadPPT.CancelUpload();
        }

        private void OnFileCloseCompleted(object sender, FileCloseEventArgs e)
        {
            // A file with no data has no id, so there is nothing to clear for it.
            if (e != null && e.File != null && e.File.fileData != null)
            {
                string fileId = e.File.fileData.Id;
                CloseReportView(fileId);
            }
        }

        private void OnFileSwitchCompleted(object sender, FileSwitchEventArgs e)
        {
            if (e == null || e.CurrentFile == null || e.CurrentFile.fileData == null)
            {
                return;
            }
            string fileId = e.CurrentFile.fileData.Id;
            if (string.IsNullOrEmpty(fileId))
            {
                return;
            }
            // First visit records false so the indexer below cannot throw and CloseReportView,
            // which ignores unknown ids, can later find and clear the entry.
            if (!_needShowDic.ContainsKey(fileId))
            {
                _needShowDic[fileId] = false;
            }
            if (_needShowDic[fileId])
            {
                ShowView();
            }
            else
            {
                HideView();
            }
        }

        private void OnAddRenderItemCompleted(object sender, OnAddRenderItemCompletedEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            string fileId = e.fileId;
            if (string.IsNullOrEmpty(fileId))
            {
                return;
            }
            // The render result is stored in the per-file managers first, because the anim and
            // other checks below read this data.
            ParseReportItemMgrBase<ParseReportAnimItemMgr>.GetInstance(fileId).SetAnimData(e.animations);
            ParseReportItemMgrBase<ParseReportOtherItemMgr>.GetInstance(fileId).SetData(e.otherUnsupportedElements);
            bool hasScrollList = false;
            // If any manager throws, the error is logged and the file's flag and the view stay as
            // they were.
            try
            {
                hasScrollList = ParseReportItemMgrBase<ParseReportFontItemMgr>.GetInstance(fileId).HasUnsupportedItem() ||
                    ParseReportItemMgrBase<ParseReportAnimItemMgr>.GetInstance(fileId).HasUnsupportedItem() ||
                    ParseReportItemMgrBase<ParseReportOtherItemMgr>.GetInstance(fileId).HasUnsupportedItem();
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
                return;
            }
            // Stored even for a background file, so switching to it later shows or hides the tip
            // from this value.
            _needShowDic[fileId] = hasScrollList;
            // Only the current file may change the visible dialog.
            if (fileId == FileManager.Instance.CurrentFile?.fileData?.Id)
            {
                if (hasScrollList)
                {
                    ShowView();
                }
                else
                {
                    HideView();
                }
            }
        }

        public void CloseReportView(string fileId)
        {
            if (_needShowDic == null || !_needShowDic.ContainsKey(fileId))
            {
                return;
            }
            // The flag is set false rather than removed, so the file id stays known to the loop
            // below.
            _needShowDic[fileId] = false;
            ParseReportItemMgrBase<ParseReportFontItemMgr>.RemoveInstance(fileId);
            ParseReportItemMgrBase<ParseReportAnimItemMgr>.RemoveInstance(fileId);
            ParseReportItemMgrBase<ParseReportOtherItemMgr>.RemoveInstance(fileId);
            FileInstance currentFile = FileManager.Instance.CurrentFile;
            if (currentFile != null && currentFile.fileData != null && currentFile.fileData.Id == fileId)
            {
                HideView();
                // The dialog is shared: with two files flagged true, closing one only hides the
                // tip, and the dialog is closed and forgotten only when no flag is still true.
                foreach (KeyValuePair<string, bool> pair in _needShowDic)
                {
                    if (pair.Value)
                    {
                        return;
                    }
                }
                UIManager.Instance.Close<DlgParseReportTip>();
                _dlg = null;
            }
        }

        private void OnStateTransitionEvent(object sender, StateTransitionEventArgs e)
        {
            // Only entering Edit matters; the deferred show runs once and is then dropped.
            switch (e.CurState)
            {
                case FSMStateEnum.Edit:
                    _editModelCallback?.Invoke();
                    _editModelCallback = null;
                    break;
                case FSMStateEnum.Scan:
                    break;
                default:
                    break;
            }
        }

        private void ShowView()
        {
            // The action opens the dialog if needed, refreshes its time and moves it right after
            // DlgMain among its siblings, so Unity draws it above the main dialog.
            _editModelCallback = () =>
            {
                if (_dlg == null)
                {
                    _dlg = UIManager.Instance.Open<DlgParseReportTip>();
                    if (_dlg == null)
                    {
                        return;
                    }
                }
                _dlg.gameObject.SetActive(true);
                _dlg.RefreshTime();
                DlgMain mainDlg = UIManager.Instance.GetExistDlg<DlgMain>();
                if (mainDlg != null)
                {
                    int index = mainDlg.transform.GetSiblingIndex();
                    _dlg.transform.SetSiblingIndex(index + 1);
                }
            };
            // Outside Edit the action waits for OnStateTransitionEvent, and a later ShowView or
            // HideView replaces or clears it.
            if (PPTStateManager.Instance.CurState == FSMStateEnum.Edit)
            {
                _editModelCallback?.Invoke();
                _editModelCallback = null;
            }
        }

        private void HideView()
        {
            _editModelCallback = null;
            if (_dlg != null)
            {
                _dlg.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Asks the three per-file managers for this file id; unlike OnAddRenderItemCompleted, an
        /// exception here is not caught.
        /// </summary>
        public void GetParseResultData(string fileId, out bool hasUnsupportedFontItem,
            out bool hasUnsupportedAnimItem, out bool hasUnsupportedOtherItem)
        {
            hasUnsupportedFontItem = ParseReportItemMgrBase<ParseReportFontItemMgr>.GetInstance(fileId).HasUnsupportedItem();
            hasUnsupportedAnimItem = ParseReportItemMgrBase<ParseReportAnimItemMgr>.GetInstance(fileId).HasUnsupportedItem();
            hasUnsupportedOtherItem = ParseReportItemMgrBase<ParseReportOtherItemMgr>.GetInstance(fileId).HasUnsupportedItem();
        }
    }
}
