using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BasicOperation;
using EltaTix.CursorSystem;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using PriviZo.UndoRedo;
using SylaTec;
using SylaTec.LO;
using UnityEngine;

namespace EltaTix
{
    public partial class AppManager : MonoBehaviour,
        IFocusable, IKeyboardResponser, IClipboardResponser
    {
        private bool _isReleased;

        // The system cursor the window asked for at its border, shown through the cursor system.
        private CursorStyle _wndCursorStyle = CursorStyle.Undefined;

        #region Release
        // Releases the modules once, in the reverse order of LateInitialize, then quits. Each module is
        // released on its own, so one failing does not keep the others alive.
        private void DoRelease()
        {
            if (_isReleased)
            {
                return;
            }
            _isReleased = true;
            float time = Time.realtimeSinceStartup;
            Action[] releases =
            {
                Release_ItemCefModule, Release_LOModule, Release_PPTSceneModule, Release_DisplayTemplateModule,
                Release_SettingModule, Release_CrashModule, Release_WndModule, Release_InputModule,
                Release_ChartModule, Release_HyperLinkModule, Release_FormModule, Release_ImgaeCutMoudle,
                Release_ImgaeMoudle, Release_3DTextModule, Release_CefModule, Release_TransitionEffectModule,
                Release_SnapshotModule, Release_StatisticsModule, Release_BasicOpModule, Release_ActionModule,
                Release_PhotoWall, Release_FileModule, Release_PPTMode, Release_MediaMudle, Release_VoiceModule,
                Release_ExternalExeModule, Release_TmpDirectory, Release_WndProc,
            };
            for (int i = 0; i < releases.Length; i++)
            {
                try
                {
                    releases[i]();
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e);
                }
            }
            LogHelper.Log($"AppManager release time {Time.realtimeSinceStartup - time}");
            Application.Quit();
        }

        // Quits at once, without asking about unsaved files: the modules are released and the process ends.
        // Queued to the main thread, as the updater's callbacks may come from another thread.
        private void FastQuit()
        {
            LordeMex.Loom.QueueOnMainThread(() =>
            {
                OnApplicationQuit();
                Process process = Process.GetCurrentProcess();
                process.CloseMainWindow();
                process.Kill();
            });
        }

        // The window's close (WM_CLOSE): as the close button does, unsaved files are offered for saving and
        // the application releases itself once they are saved. Returns true: the window does not close by
        // itself.
        private bool OnTerminateCloseApplication()
        {
            List<FileInstance> dirtyFiles = FileManager.Instance.GetDirtyFiles();
            if (dirtyFiles != null && dirtyFiles.Count > 0)
            {
                SaveFile.BatchSaveCompeleted += SaveFile_BatchSaveCompeleted_Terminate;
                SaveFile.BatchSave(dirtyFiles, string.Empty);
            }
            else
            {
                Release();
            }
            return true;
        }

        private void SaveFile_BatchSaveCompeleted_Terminate(object sender, BatchSaveFileArgs e)
        {
            SaveFile.BatchSaveCompeleted -= SaveFile_BatchSaveCompeleted_Terminate;
            if (e.Result == BatchOperationResult.Compeleted)
            {
                Release();
            }
        }

        // At the window's border the system cursor (resize arrows) replaces the editor's own until the
        // pointer is back on the client area.
        private void OnWinWindowCursurChange(LPCSTR cursor)
        {
            CursorStyle style = ToCursorStyle(cursor);
            if (style == _wndCursorStyle)
            {
                return;
            }
            if (_wndCursorStyle != CursorStyle.Undefined)
            {
                CursorManager.Dequeue(_wndCursorStyle);
            }
            _wndCursorStyle = style;
            if (style != CursorStyle.Undefined)
            {
                CursorManager.Enqueue(new CursorInfo() { cursorStyle = style, bindObj = gameObject, priority = 100 });
            }
        }

        private static CursorStyle ToCursorStyle(LPCSTR cursor)
        {
            switch (cursor)
            {
                case LPCSTR.IDC_IBEAM: return CursorStyle.OS_Ibeam;
                case LPCSTR.IDC_WAIT: return CursorStyle.OS_Wait;
                case LPCSTR.IDC_CROSS: return CursorStyle.OS_Cross;
                case LPCSTR.IDC_UPARROW: return CursorStyle.OS_Uparrow;
                case LPCSTR.IDC_SIZENWSE: return CursorStyle.OS_SizeNWSE;
                case LPCSTR.IDC_SIZENESW: return CursorStyle.OS_SzieNESW;
                case LPCSTR.IDC_SIZEWE: return CursorStyle.OS_SizeWE;
                case LPCSTR.IDC_SIZENS: return CursorStyle.OS_SizeNS;
                case LPCSTR.IDC_SIZE:
                case LPCSTR.IDC_SIZEALL: return CursorStyle.OS_SizeAll;
                case LPCSTR.IDC_NO: return CursorStyle.OS_No;
                case LPCSTR.IDC_HAND: return CursorStyle.OS_Hand;
                case LPCSTR.IDC_APPSTARTING: return CursorStyle.OS_Appstarting;
                case LPCSTR.IDC_HELP: return CursorStyle.OS_Helper;
                default: return CursorStyle.Undefined;
            }
        }
        #endregion Release

        #region File events
        private void OpenFile_OpenFileIgnoreFeedback(string message)
        {
            DlgToast.ShowToast(message);
        }

        // Each file gets its own undo/redo stack, keyed by the file.
        private void Instance_OnFileAdd(object sender, FileAddEventArgs e)
        {
            UndoRedoManager.Instance.SetStackMappingObject(e.File, new UndoRedoStack());
        }

        private void Instance_OnFileCreateStart(object sender, EventArgs e)
        {
            SelectionManager.Instance.ClearSelection();
        }

        private void Instance_OnFileCreateCompeleted(object sender, FileCreateEventArgs e)
        {
            RecordFileSaved(e.File);
        }

        private void Instance_OnFileOpenStart(object sender, FileOpenStartEventArgs e)
        {
            FileOpeningCache.Instance.Add(e.FilePath);
        }

        private void Instance_OnFileOpenProgressChanged(object sender, FileOpenProgressEventArgs e)
        {
        }

        private void Instance_OnFileOpenCompeleted(object sender, FileOpenedEventArgs e)
        {
            FileOpeningCache.Instance.Remove(e.FilePath);
            if (e.Result)
            {
                RecordFileSaved(e.File);
            }
        }

        private void Instance_OnFileOpenCancel(object sender, FileOpenCancelEventArgs e)
        {
            FileOpeningCache.Instance.Remove(e.FilePath);
            PPTFileRecord.Instance.Remove(e.File);
        }

        private void Instance_OnFileSaveStart(object sender, FileSaveStartEventArgs e)
        {
        }

        private void Instance_OnFileSaveProgressChanged(object sender, FileSaveProgressEventArgs e)
        {
        }

        // A saved file is clean: its undo count and scene are recorded, and once it is a .3dpx it no
        // longer stands for the .pptx it came from.
        private void Instance_OnFileSaveCompeleted(object sender, FileSavedEventArgs e)
        {
            if (!e.Result || e.File == null)
            {
                return;
            }
            RecordFileSaved(e.File);
            if (".3dpx".Equals(Path.GetExtension(e.FilePath), StringComparison.OrdinalIgnoreCase))
            {
                PPTFileRecord.Instance.Remove(e.File);
            }
            FileManager.Instance.SetFileIsDirty(e.File, false);
        }

        // Parsing stops and the selection is cleared before the file's resources go.
        private void Instance_OnFileCloseStart(object sender, FileCloseEventArgs e)
        {
            LOParseManager.Instance.StopParse(e.File);
            SelectionManager.Instance.ClearSelection();
            ResFactorySync.Instance.ClearResSpot(e.File);
        }

        private void Instance_OnFileCloseProgressChanged(object sender, FileCloseProgressEventArgs e)
        {
        }

        private void Instance_OnFileCloseCompeleted(object sender, FileCloseEventArgs e)
        {
            FileOperationRecord.Instance.Remove(e.File);
            FileSceneRecord.Instance.Remove(e.File);
            PPTFileRecord.Instance.Remove(e.File);
            UndoRedoManager.Instance.ClearStackMappingObjectByMappingObject(e.File);
        }

        private void Instance_OnFileSwitchStart(object sender, FileSwitchEventArgs e)
        {
            SelectionManager.Instance.ClearSelection();
        }

        // The undo stack follows the current file; the old file's scene is hidden and the new one shown
        // with its page and the camera on the page's track.
        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            UndoRedoManager.Instance.SetCurrentUndoRedoStack(e.CurrentFile, UndoRedoManager.Instance.GetMappingObjectStack(e.CurrentFile));
            if (e.OldFile != null && e.OldFile.Root != null)
            {
                e.OldFile.Root.SetActive(false);
            }
            if (e.CurrentFile == null)
            {
                return;
            }
            if (e.CurrentFile.Root != null)
            {
                e.CurrentFile.Root.SetActive(true);
            }
            PageInstance page = e.CurrentFile.CurrentPage;
            if (page != null)
            {
                SceneTrack sceneTrack = SceneTrackController.Instance.GetSceneTrackByPage(page);
                SceneTrackController.Instance.SetGObjByPPTPoint(page.Root, sceneTrack, e.CurrentFile.CurrentPageIndex);
                if (SylaTec.CameraManager.MainCamera != null)
                {
                    SceneTrackController.Instance.SetGObjByCamPoint(SylaTec.CameraManager.MainCamera.gameObject, sceneTrack);
                }
            }
        }

        private void Instance_OnSwitchPageStart(object sender, PageSwitchEventArgs e)
        {
            if (FileManager.Instance.CurrentFile == e.File)
            {
                SelectionManager.Instance.ClearSelection();
            }
        }

        // The file as it is now counts as saved: its undo count and scene data are the reference for dirty.
        private void RecordFileSaved(FileInstance file)
        {
            if (file == null)
            {
                return;
            }
            FileOperationRecord.Instance.SetRecordCount(file, UndoRedoManager.Instance.GetMappingObjectUndoCount(file));
            FileSceneRecord.Instance.Add(file, PPTSceneController.Instance.GetDefaultSceneDataGuid());
        }
        #endregion File events
    }
}
