/*
 * Routes user input and updater notifications for the main application object: keyboard shortcuts
 * go to editing, clipboard, undo/redo, hyperlink and page-navigation services, and mouse clicks
 * open context menus or fire hyperlinks. Crash and updater events log through LogHelper; the
 * cover-confirm path may first batch-save dirty files, then hides the window, quits, sends the
 * update command and kills the process. Most handlers read the shared current file and page from
 * FileManager and the current Edit or Playing state from PPTStateManager before doing anything.
 * Hyperlinks split by state: the press handler acts only in Edit with Ctrl held, and the release
 * handler acts only in Playing. The update flow keeps a strict order: save completion, then
 * CoverUpdateFile, then OnApplicationQuit, then SendCommand, then Kill.
 */
using UnityEngine;
using PriviZo.InputEvent;
using System.IO;
using SylaTec;
using PriviZo.PPTSceneModule;
using PriviZo.Form;
using BasicOperation;
using PriviZo.PPTFile;
using IxveVo;
using AssimpTriLib;
using PriviZo.Update;
using System.Diagnostics;
using System;
using PriviZo.Hyperlink;
using MultiLanguage;
using PriviZo.Statistic;
using Common;
using GalroRo;
using Autofac;
using PriviZo.DataProvider.BaseData;
using Autofac.Core;
using SylaTec.LO;
using System.Collections.Generic;
using PriviZo.ExtendFileData;
using PriviZo.UndoRedo;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Clipboard;
using PriviZo.PPTPage;
using MEC;

namespace EltaTix
{
    public partial class AppManager : MonoBehaviour, IFocusable, IKeyboardResponser, IClipboardResponser
    {
        /// <summary>
        /// Dispatches one keyboard event through a single if/else-if chain, so at most one shortcut
        /// action runs per event. The first check that ShortcutKeysManager reports as pressed wins,
        /// so the order of the branches decides priority if two functions share a key combination.
        /// A null event does nothing.
        /// </summary>
        private void OnKeyboardEventListener(KeyboardManager.ResonseInfo eventinfo)
        {
            if( eventinfo != null )
            {
                if( ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ShowCurrentPage, eventinfo) )
                {
                    // Playback starts only when a file with a current page is open, but the
                    // statistic below is recorded even when no transition happens.
                    if( (FileManager.Instance.CurrentFile != null) && (FileManager.Instance.CurrentFile.CurrentPage != null) )
                    {
                        SylaTec.PPTStateManager.Instance.Transite(SylaTec.FSMStateEnum.Playing);
                    }
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_ShiftF5]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Delete, eventinfo))
                {
                    if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        // The selection is resolved from the container when the key is pressed
                        // rather than cached, so it is whatever is selected at this moment.
                        List<BaseInstance> listSelectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                        if (listSelectedItems != null && listSelectedItems.Count > 0)
                        {
                            // The same file, page and list go first to ArtificialOperationItem and
                            // only then to FileManager.RemoveItem, so the first call receives the
                            // items before they are removed from the page.
                            DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnDeleteItems(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, listSelectedItems);
                            FileManager.Instance.RemoveItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, listSelectedItems);
                        }
                    }
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SelectAll, eventinfo))
                {
                    if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        // Select-all does nothing on the tail page; otherwise every item on the
                        // current page that has a non-null Root is gathered.
                        if (!PlayControl.Instance.IsTailPage)
                        {
                            // The list is created lazily on the first usable item, so a page with
                            // no items, or only items without a Root, leaves it null and Select is
                            // skipped, keeping the old selection. Example: three items, one
                            // without a Root, yields a list of two GameObjects.
                            List<GameObject> listGObj = null;
                            for (int i = 0; i < FileManager.Instance.CurrentFile.CurrentPage.ListItems.Count; ++i)
                            {
                                BaseInstance item = FileManager.Instance.CurrentFile.CurrentPage.GetItem(i);
                                if (item != null && item.Root != null)
                                {
                                    if (listGObj == null)
                                    {
                                        listGObj = new List<GameObject>();
                                    }
                                    listGObj.Add(item.Root);
                                }
                            }
                            if (listGObj != null && listGObj.Count > 0)
                            {
                                // This path selects GameObjects through SelectionManager, unlike
                                // SelectOther below, which selects BaseInstance objects through
                                // ItemSelection.
                                BasicOperation.SelectionManager.Instance.Select(listGObj);
                            }
                        }
                    }
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_A_Object]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Copy, eventinfo))
                {
                    UnityEngine.Debug.Log("86ShortcutKey_Ctrl_C");
                    // Copy, paste and cut all confirm a pending image crop first when image-cut
                    // mode is active, so the crop edit is finished before the clipboard call runs.
                    if (DependencyInjection.Container.Resolve<ImageCutEditController>().IsImageCutMode)
                    {
                        DependencyInjection.Container.Resolve<ImageCutEditController>().ConfirmCut();
                    }
                    // The copy statistic is recorded after CopyItems whether or not anything was
                    // selected.
                    ClipboardCopy.Instance.CopyItems();
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_C]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Paste, eventinfo))
                {
                    UnityEngine.Debug.Log("86ShortcutKey_Ctrl_V");
                    if (DependencyInjection.Container.Resolve<ImageCutEditController>().IsImageCutMode)
                    {
                        DependencyInjection.Container.Resolve<ImageCutEditController>().ConfirmCut();
                    }
                    // Paste goes through ClipboardManager, while copy and cut go through
                    // ClipboardCopy.
                    PriviZo.Clipboard.ClipboardManager.Instance.InvokePaste();
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_V]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Cut, eventinfo))
                {
                    if (DependencyInjection.Container.Resolve<ImageCutEditController>().IsImageCutMode)
                    {
                        DependencyInjection.Container.Resolve<ImageCutEditController>().ConfirmCut();
                    }
                    ClipboardCopy.Instance.CutItems();
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_X]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Undo, eventinfo))
                {
                    // Undo and redo delegate entirely to UndoRedoManager; no file or page check is
                    // made here.
                    UndoRedoManager.Instance.Undo();
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_Z]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Redo, eventinfo))
                {
                    UndoRedoManager.Instance.Redo();
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_Y]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Hyperlink, eventinfo))
                {
                    // The dialog is opened only when HyperLinkRule supplies a target and the
                    // hyperlink dialog's module is active; the statistic is recorded in every
                    // case.
                    IHyperlinkInstance item = HyperLinkRule.Instance.GetHyperlinkInstance();
                    if (item != null)
                    {
                        if (ModuleUIManager.Instance.IsItemActive("DlgHyperlinkMain"))
                        {
                            DlgHyperlinkMain dlg = UIManager.Instance.Open<DlgHyperlinkMain>();
                            if (dlg != null)
                            {
                                // The second argument tells the dialog whether the target is a
                                // CharInfoHyperlinkHelper.
                                dlg.SetCurrentItem(item, item is CharInfoHyperlinkHelper);
                            }
                        }
                    }
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_K]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SelectOther, eventinfo))
                {
                    // SelectOther moves the selection to a single item. With a selection, only the
                    // first selected item is the starting point and GetNextItem picks the next
                    // one; with none, GetStartItem supplies it. A null result from either leaves
                    // the selection unchanged. No statistic is recorded for this shortcut.
                    List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                    if (selectedItems != null && selectedItems.Count > 0)
                    {
                        BaseInstance item = selectedItems[0];
                        item = GetNextItem(item);
                        if (item != null)
                        {
                            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
                        }
                    }
                    else
                    {
                        BaseInstance item = GetStartItem();
                        if (item != null)
                        {
                            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
                        }
                    }
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.PageViewListNextPage, eventinfo))
                {
                    // Page navigation works only in the Edit state. The neighbouring index is
                    // CurrentPageIndex plus or minus one, for example 4 when on page 3 going
                    // forward, and the switch happens only when GetPage returns a page for it.
                    if (PPTStateManager.Instance.CurState == SylaTec.FSMStateEnum.Edit)
                    {
                        if (FileManager.Instance.CurrentFile != null)
                        {
                            PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
                            if (page != null)
                            {
                                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, page);
                            }
                        }
                    }
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.PageViewListPrePage, eventinfo))
                {
                    if (PPTStateManager.Instance.CurState == SylaTec.FSMStateEnum.Edit)
                    {
                        if (FileManager.Instance.CurrentFile != null)
                        {
                            PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex - 1);
                            if (page != null)
                            {
                                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, page);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs the crash stack trace with saving, releases LOParseManager and unsubscribes itself,
        /// so later crash events from CrashManager no longer reach this handler. Only outside the
        /// editor does it show the crash dialog with the stack trace and crash time.
        /// </summary>
        private void Instance_OnApplicationCrash(object sender, CrashExceptionEventArgs e)
        {
            IxveVo.LogHelper.Log(string.Format("Application Crash \r\n{0}", e.StackTraceInfo), LogHelper.LogType.NotifyWithSaveLog);

            LOParseManager.Instance.DoRelease();

            // 只触发一次即可
            CrashManager.Instance.OnApplicationCrash -= this.Instance_OnApplicationCrash;
            if( !this.isEditor )
            {
                // Opening the crash dialog is wrapped so that a failure while building it is only
                // logged and does not propagate out of the crash handler.
                try
                {
                    DlgCrashNotify dlgCrashNotify = UIManager.Instance.Open<DlgCrashNotify>();
                    if (dlgCrashNotify != null && dlgCrashNotify != null)
                    {
                        dlgCrashNotify.SetCrashInfo(e.StackTraceInfo, e.CrashDateTime);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }
            }
        }

        #region updateEvevt

        /// <summary>
        /// Opens a DlgMask when the updater reports that its update function has started.
        /// </summary>
        private void Instance_OnUpdateFunctionStart(object sender, EventArgs e)
        {
            IxveVo.LogHelper.Log(string.Format("UpdateFunctionStart show DlgMask"), LogHelper.LogType.NotifyWithSaveLog);

            UIManager.Instance.Open<DlgMask>();
        }

        private void Instance_OnUpdateFunctionCompeleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Unpacks the updater event into its callback type and cover-confirm data for
        /// OnUpdateProcFuncCallBack.
        /// </summary>
        private void Instance_OnUpdateProcCallBack(object sender, UpdateProcCallBackEventArgs e)
        {
            OnUpdateProcFuncCallBack(e.Type, e.CoverConfirmData);
        }

        private void Instance_OnUpdateStatisticsCallBack(object sender, UpdateStatisticsCallBackEventArgs e)
        {
            IxveVo.LogHelper.Log(string.Format("Instance_OnUpdateStatisticsCallBack"), LogHelper.LogType.NotifyWithSaveLog);

            OnUpdateStatisticsFuncCallBack(e.StatisticsData);
        }

        /// <summary>
        /// A launch callback from the updater ends the application at once through FastQuit.
        /// </summary>
        private void Instance_OnLaunchCallBack(object sender, LaunchCallBackEventArgs e)
        {
            FastQuit();
        }

        /// <summary>
        /// Acts on two callback types; any other is only logged. For a cover confirm the quit flag
        /// is set first. Then, unless the update type is "silence", CoverUpdateFile runs at once
        /// (window hidden, or nothing unsaved) or waits for a batch save of dirty files. For
        /// "silence" nothing beyond the flag happens here. For a retry request, a visible window is
        /// restored and brought to the front instead of covering.
        /// </summary>
        private void OnUpdateProcFuncCallBack(UpdateProcCallBackType callbackType, UpdateCoverConfirmData confirmData)
        {
            IxveVo.LogHelper.Log(string.Format("UpdateCallBack event arg type is {0}", callbackType), LogHelper.LogType.NotifyWithSaveLog);

            if (callbackType == UpdateProcCallBackType.eUpdateCoverConfirm)
            {
                // The flag is set for every cover confirm, including "silence" and a batch save
                // that ends without a Compeleted result, in which case the cover never runs.
                _updateQuitFlag = true;

                if (confirmData.lpcsUpdateType != "silence")
                {
                    // Dirty files are checked only while the main window is visible; with a hidden
                    // window the cover starts without saving anything.
                    if (WindowsAPI.IsWindowVisible(MainWindowHandle))
                    {
                        IxveVo.LogHelper.Log(string.Format("UpdateCallBack UpdateCoverConfirmData is {0}", confirmData.lpcsUpdateType), LogHelper.LogType.NotifyWithSaveLog);

                        bool bSelectUpdate = true;

                        //检查是否有文件未保存

                        if (FileManager.Instance.FileCount > 0)
                        {
                            // Collects every dirty open file. Example: three open files with only
                            // the second dirty gives a list of one, so bSelectUpdate turns false
                            // and the cover waits for the save to finish.
                            List<FileInstance> listNeedSave = new List<FileInstance>();

                            for (int i = 0; i < FileManager.Instance.FileCount; ++i)
                            {
                                FileInstance file = FileManager.Instance.GetFile(i);
                                if (FileManager.Instance.GetFileIsDirty(file))
                                {
                                    listNeedSave.Add(file);
                                }
                            }

                            if (listNeedSave.Count > 0)
                            {
                                bSelectUpdate = false;
                                // The handler is attached before BatchSave so that the completion
                                // event is caught even if BatchSave raises it synchronously; the
                                // handler detaches itself when it runs.
                                SaveFile.BatchSaveCompeleted += SaveFile_BatchSaveCompeleted_CoverUpdateFile;
                                SaveFile.BatchSave(listNeedSave, MultiLanguageDef.STR_UPDATE_PPT_NOT_SAVE_TIP);
                            }
                        }

                        if (bSelectUpdate)
                        {
                            CoverUpdateFile();
                        }
                    }
                    else
                    {
                        IxveVo.LogHelper.Log(string.Format("UpdateCallBack CoverUpdateFile 3"), LogHelper.LogType.NotifyWithSaveLog);

                        CoverUpdateFile();
                    }
                }
            }
            else if (callbackType == UpdateProcCallBackType.eUpdateCoverRetry)
            {
                // On a retry request a visible window is restored and focused without covering; a
                // hidden window covers directly.
                if (WindowsAPI.IsWindowVisible(MainWindowHandle))
                {
                    IxveVo.LogHelper.Log(string.Format("UpdateCallBack ShowWindow SetForegroundWindow"), LogHelper.LogType.NotifyWithSaveLog);

                    WindowsAPI.ShowWindow(MainWindowHandle, WindowsAPI.SW_RESTORE);
                    WindowsAPI.SetForegroundWindow(MainWindowHandle);
                }
                else
                {
                    IxveVo.LogHelper.Log(string.Format("eUpdateCoverRetry CoverUpdateFile"), LogHelper.LogType.NotifyWithSaveLog);

                    CoverUpdateFile();
                }
            }
        }

        /// <summary>
        /// Maps updater event codes 1 to 7 to statistic names (check, begin download, download
        /// finish, begin cover, cover finish, cancel, process close) and sends the event time under
        /// the key "BeginTime". Code 0, or any code outside 1 to 7, leaves sStatisticsEventName at
        /// its initial value, and StatisticEventMap is still called with it.
        /// </summary>
        private void OnUpdateStatisticsFuncCallBack(UpdateStatisticsData statisticsData)
        {
            string sStatisticsEventName = string.Empty;
            long ullBeginTime = statisticsData.ullEventTime;

            IxveVo.LogHelper.Log(
                string.Format("OnUpdateStatisticsFuncCallBack nEventType is {0}",
                    statisticsData.nEventType), LogHelper.LogType.NotifyWithSaveLog);
            
            if (statisticsData.nEventType == 0)
            {
            }
            else if (statisticsData.nEventType == 1)
            {
                sStatisticsEventName = StatisticEventImpl.Instance.statisticData[StatisticEventType.Update_Check];
            }
            else if (statisticsData.nEventType == 2)
            {
                sStatisticsEventName = StatisticEventImpl.Instance.statisticData[StatisticEventType.Update_BeginDownload];
            }
            else if (statisticsData.nEventType == 3)
            {
                sStatisticsEventName = StatisticEventImpl.Instance.statisticData[StatisticEventType.Update_DownloadFinish];
            }
            else if (statisticsData.nEventType == 4)
            {
                sStatisticsEventName = StatisticEventImpl.Instance.statisticData[StatisticEventType.Update_BeginCover];
            }
            else if (statisticsData.nEventType == 5)
            {
                sStatisticsEventName = StatisticEventImpl.Instance.statisticData[StatisticEventType.Update_CoverFinish];
            }
            else if (statisticsData.nEventType == 6)
            {
                sStatisticsEventName = StatisticEventImpl.Instance.statisticData[StatisticEventType.Update_Cancel];
            }
            else if (statisticsData.nEventType == 7)
            {
                sStatisticsEventName = StatisticEventImpl.Instance.statisticData[StatisticEventType.Update_ProcessClose];
            }

            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // The long event time is sent as its decimal text; for example, 12345 becomes "12345".
            string beginTime = ullBeginTime.ToString();
            dictionary.Add("BeginTime", (beginTime));
            
            StatisticManager.Instance.StatisticEventMap(sStatisticsEventName, dictionary);
        }

        /// <summary>
        /// Detaches itself first, so a later unrelated batch save cannot trigger a cover. Only a
        /// Compeleted result proceeds; any other result leaves the app running with _updateQuitFlag
        /// still set.
        /// </summary>
        private void SaveFile_BatchSaveCompeleted_CoverUpdateFile(object sender, BatchSaveFileArgs e)
        {
            SaveFile.BatchSaveCompeleted -= this.SaveFile_BatchSaveCompeleted_CoverUpdateFile;
            if (e.Result == BatchOperationResult.Compeleted)
            {
                CoverUpdateFile();
            }
        }

        /// <summary>
        /// Hides the main window at once, outside the editor and Android, then queues the shutdown
        /// on the main thread through Loom. There, OnApplicationQuit runs first; outside the
        /// editor, LOParseManager is released and UpdateManager.SendCommand is called; and finally
        /// the process closes its main window and kills itself. The update command is therefore
        /// sent before the process ends.
        /// </summary>
        private void CoverUpdateFile()
        {
            IxveVo.LogHelper.Log(string.Format("CoverUpdateFile"), LogHelper.LogType.NotifyWithSaveLog);

            if (!Application.isEditor && !PlatformUtility.IsAndroid)
            {
                WindowsAPI.ShowWindow(MainWindowHandle, WindowsAPI.SW_HIDE);
            }

            LordeMex.Loom.QueueOnMainThread(() =>
            {
                // Kill below ends the process immediately, so the quit handling is called
                // explicitly here before it.
                this.OnApplicationQuit();
                if (!Application.isEditor)
                {
                    LOParseManager.Instance.DoRelease(true);

                    UpdateManager.Instance.SendCommand();
                }

                Process process = Process.GetCurrentProcess();
                if (process != null)
                {
                    process.CloseMainWindow();
                    process.Kill();
                }
            });
        }
        #endregion
        #region dicedge
        /// <summary>
        /// Applies a page's new scene track. The track index is stored on the page,
        /// SceneTrackController places the page root using the track and the page's index in the
        /// current file, and the root's scale is then multiplied by DisplayTemplatePageSizeValue.
        /// Nothing happens without a target page or a current file.
        /// </summary>
        private void Instance_OnPageTrackChanged(object sender, SceneTrackChangedEvent e)
        {
            PageInstance pageInstance = e.Target;
            if (pageInstance != null)
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    pageInstance.TrackIndex = e.SceneTrackIndex;
                    SceneTrackController.Instance.SetGObjByPPTPoint(pageInstance?.Root, e.SceneTrack, FileManager.Instance.CurrentFile.GetPageIndex(pageInstance));

                    // 横竖屏切换后，缩放需要同步
                    if (pageInstance.Root != null)
                    {
                        // The scale is multiplied rather than assigned, so it builds on the scale
                        // the root has after SetGObjByPPTPoint; for example, a root at scale 2
                        // with a size value of 0.5 ends at 1.
                        pageInstance.Root.transform.localScale *= pageInstance.DisplayTemplatePageSizeValue;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Forwards to HyperLinkRule with a null sender.
        /// </summary>
        private IHyperlinkController Instance_OnGetHyperlinkControllerEvent(IHyperlinkData hyperlinkData)
        {
            return HyperLinkRule.Instance.Instance_OnGetHyperlinkControllerEvent(null, hyperlinkData);
        }

        /// <summary>
        /// Waits one frame through MEC, then reads the event's target and builds a context menu.
        /// This happens only when the target is not on the UI layer, the camera controller is not
        /// running, a current page exists and nothing is selected. Edit shows copy and cut
        /// disabled, paste enabled only with clipboard content, a separator, transition and
        /// background entries. Playing, while no transition effect plays, shows previous, next and
        /// exit.
        /// </summary>
        private void OnMouseRightClickUp(MouseManager.ResonseInfo eventinfo)
        {
            Timing.RunCoroutine(MyCoroutine.Instance.WaitFrame(1, () => {
                if (eventinfo.objTarget == null || eventinfo.objTarget.layer != LayerId.UI)
                {
                    if (!MonoSingleton<CameraController>.Instance.IsRun)
                    {
                        if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                        {
                            List<BaseInstance> listSelectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
                            if (listSelectedItems == null || listSelectedItems.Count == 0)
                            {
                                if (PPTStateManager.Instance.CurState == FSMStateEnum.Edit)
                                {
                                    DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
                                    List<MenuElement> menuList = new List<MenuElement>();
                                    //在空白位置右击与OnMouseRightPress设置剪贴板类型的菜单显示类型的方式的区别在于
                                    //在空白位置右击对应的菜单类型仅可以设置为不可点击状态，但不可隐藏。
                                    //复制
                                    menuList.Add(new MenuItemCopyItems() { isActive = false });
                                    //剪切
                                    menuList.Add(new MenuItemCutItems() { isActive = false });

                                    //粘贴(剪贴板中有内容时才可点)
                                    if (PriviZo.Clipboard.ClipboardManager.Instance.IsClipboardEmpty())
                                    {
                                        menuList.Add(new MenuItemPasteItems() { isActive = false });
                                    }
                                    else
                                    {
                                        menuList.Add(new MenuItemPasteItems());
                                    }
                                    menuList.Add(new MenuItemSplitLine());

                                    //过渡动效
                                    menuList.Add(new MenuItemOnTransition());
                                    //更改背景
                                    menuList.Add(new MenuItemChangeBackGround());
                                    dlgContextMenu?.CreateMenu(menuList);
                                }
                                else if (PPTStateManager.Instance.CurState == FSMStateEnum.Playing && !PriviZo.TransitionEffect.TransitionEffectComponent.Instance.IsPlaying())
                                {
                                    DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
                                    List<MenuElement> menuList = new List<MenuElement>();

                                    // Previous is enabled on any page but the first. On page index
                                    // 0 it is enabled only if a pre action can be rolled back, and
                                    // on the tail page it is always enabled. Example: index 0 with
                                    // nothing to roll back gives a disabled entry, while index 2
                                    // gives an enabled one. Next and exit are always enabled.
                                    bool preEnabled = true;
                                    // 每个页面有一个自己先播放的变体预览动画，所以如果是第1页则需要判断是否可以播放变体预览动画
                                    if (FileManager.Instance.CurrentFile.CurrentPageIndex == 0)
                                    {
                                        preEnabled = false;
                                        if (PlayActionControl.Instance.HasCanRollBackPreAction())
                                        {
                                            preEnabled = true;
                                        }
                                    }
                                    if (PlayControl.Instance.IsTailPage)
                                    {
                                        preEnabled = true;
                                    }

                                    //显示菜单
                                    //上
                                    menuList.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_PREVIOUSPAGE"), "ContextMenu_SwitchLastPage_nor", "ContextMenu_SwitchLastPage_dis", preEnabled, () => {
                                        PlayControl.Instance.SwitchLastPage();
                                    }));
                                    //下
                                    menuList.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_NEXTPAGE"), "ContextMenu_SwitchNextPage_nor", "ContextMenu_SwitchNextPage_dis", true, () => {
                                        PlayControl.Instance.SwitchNextPage();
                                    }));

                                    //结束
                                    menuList.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_EXITPLAY"), "ContextMenu_EndPlayPPT_nor", "ContextMenu_EndPlayPPT_dis", true, () => {
                                        // Exit returns to the Edit state and records the Play_Exit
                                        // statistic.
                                        PPTStateManager.Instance.Transite(FSMStateEnum.Edit);
                                        PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_Exit]);
                                    }));
                                    dlgContextMenu?.CreateMenu(menuList);
                                }
                            }
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// The press handler fires hyperlinks only in the Edit state with either Control key held,
        /// after setting focus to this object. For items approved by
        /// CheckCanInvokeHyperlinkInEditState, the link under the mouse is used only if
        /// GetHyperlinkChangeCursorPermit allows it; other items use their own link data. In
        /// Playing the data stays null, so nothing fires here and the release handler acts instead.
        /// </summary>
        private void OnMouseLeftClickDown(MouseManager.ResonseInfo eventinfo)
        {
            //右侧的编辑区域编辑状态下具备超链接可点击效果和删除功能 GAM：D5670946
            //超链接点击在onmouseleftclickdown做支持GAM：D6009405
            if (eventinfo.objTarget != null)
            {
                BaseInstance item = FileManager.Instance.GetItem(eventinfo.objTarget);
                if (item != null && item is IHyperlinkInstance)
                {
                    IHyperlinkData hyperlinkData = null;
                    if (PPTStateManager.Instance.CurState == FSMStateEnum.Edit)
                    {
                        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                        {
                            FocusControl.Instance.SetFocus(this);
                            // 多边形特殊处理
                            if (HyperLinkRule.Instance.CheckCanInvokeHyperlinkInEditState(item))
                            {
                                IHyperlinkData _hyperlinkData = HyperLinkRule.Instance.GetItemHyperlinkDataOnMousePos(item);
                                if (_hyperlinkData != null && HyperLinkRule.Instance.GetHyperlinkChangeCursorPermit(_hyperlinkData))
                                {
                                    hyperlinkData = _hyperlinkData;
                                    // Switch-page links are dropped in Edit unless their type is
                                    // TargetPage, so previous or next page links do nothing on a
                                    // press.
                                    if (hyperlinkData is HyperlinkSwitchPageData && !(hyperlinkData as HyperlinkSwitchPageData).SwitchPageType.Equals(HyperlinkSwitchPageType.TargetPage))
                                    {
                                        hyperlinkData = null;
                                    }
                                }
                            }
                            else
                            {
                                hyperlinkData = (item as IHyperlinkInstance).GetHyperlinkData();
                                if (hyperlinkData is HyperlinkSwitchPageData && !(hyperlinkData as HyperlinkSwitchPageData).SwitchPageType.Equals(HyperlinkSwitchPageType.TargetPage))
                                {
                                    hyperlinkData = null;
                                }
                            }
                        }
                    }
                    // Form components and ItemText invoke their own link with true. Every other
                    // item goes to HyperlinkModule, except that in the editor an open-file link to
                    // a .pptx or .3dpx file is opened through OpenFile.Open instead.
                    if (hyperlinkData != null && !(hyperlinkData is HyperlinkNoneData))
                    {
                        // 表单特殊处理
                        if (item is ItemFormComp)
                        {
                            (item as ItemFormComp).HyperlinkInvoke(true);
                        }
                        // 弹幕特殊处理
                        else if (item is ItemText)
                        {
                            (item as ItemText).HyperlinkInvoke(true);
                        }
                        else
                        {
                            bool handled = true;
                            // 如果是编辑器，打开.pptx / .3dpx文件则调用打开文件方法
                            if (Application.isEditor)
                            {
                                if (hyperlinkData is HyperlinkOpenFileData)
                                {
                                    var filePath = (hyperlinkData as HyperlinkOpenFileData).FilePath;
                                    if (!string.IsNullOrEmpty(filePath))
                                    {
                                        // Path.GetExtension includes the leading dot and the
                                        // comparisons ignore case, so "deck.PPTX" matches ".pptx"
                                        // and is opened as a file in the editor.
                                        var extension = Path.GetExtension(filePath);
                                        if (".pptx".Equals(extension, StringComparison.OrdinalIgnoreCase))
                                        {
                                             handled = false;
                                        }
                                        else if (extension.Equals(".3dpx", StringComparison.OrdinalIgnoreCase)) {
                                            handled = false;
                                        }

                                        if (!handled)
                                        {
                                            OpenFile.Open(filePath);
                                        }
                                    }
                                }
                            }
                            // handled stays true unless an editor open-file link matched one of
                            // the two extensions, so every other link still reaches
                            // HyperlinkModule.
                            if (handled)
                            {
                                HyperlinkModule.Instance.InvokeHyperlink(hyperlinkData);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Release counterpart of the press handler. It acts only in the Playing state, needs no
        /// Control key and drops no switch-page type, so previous or next page links fire here.
        /// Approved items still need the cursor permit, and dispatch follows the same form, text,
        /// editor-file and HyperlinkModule order.
        /// </summary>
        private void OnMouseLeftClickUp(MouseManager.ResonseInfo eventinfo)
        {
            if (eventinfo.objTarget != null)
            {
                BaseInstance item = FileManager.Instance.GetItem(eventinfo.objTarget);
                if (item != null && item is IHyperlinkInstance)
                {
                    IHyperlinkData hyperlinkData = null;
                    if (PPTStateManager.Instance.CurState == FSMStateEnum.Playing)
                    {
                        // 多边形特殊处理
                        if (HyperLinkRule.Instance.CheckCanInvokeHyperlinkInEditState(item))
                        {
                            IHyperlinkData _hyperlinkData = HyperLinkRule.Instance.GetItemHyperlinkDataOnMousePos(item);
                            if (_hyperlinkData != null && HyperLinkRule.Instance.GetHyperlinkChangeCursorPermit(_hyperlinkData))
                            {
                                hyperlinkData = _hyperlinkData;
                            }
                        }
                        else
                        {
                            hyperlinkData = (item as IHyperlinkInstance).GetHyperlinkData();
                        }
                    }
                    if (hyperlinkData != null && !(hyperlinkData is HyperlinkNoneData))
                    {
                        // 表单特殊处理
                        if (item is ItemFormComp)
                        {
                            (item as ItemFormComp).HyperlinkInvoke(true);
                        }
                        // 弹幕特殊处理
                        else if (item is ItemText)
                        {
                            (item as ItemText).HyperlinkInvoke(true);
                        }
                        else
                        {
                            // Same editor rule as on press: only .pptx and .3dpx open-file links
                            // bypass HyperlinkModule and go to OpenFile.Open.
                            bool handled = true;
                            // 如果是编辑器，打开.pptx / .3dpx文件则调用打开文件方法
                            if (Application.isEditor)
                            {
                                if (hyperlinkData is HyperlinkOpenFileData)
                                {
                                    var filePath = (hyperlinkData as HyperlinkOpenFileData).FilePath;
                                    if (!string.IsNullOrEmpty(filePath))
                                    {
                                        var extension = Path.GetExtension(filePath);
                                        if (".pptx".Equals(extension, StringComparison.OrdinalIgnoreCase))
                                        {
                                            handled = false;
                                        }
                                        else if (extension.Equals(".3dpx", StringComparison.OrdinalIgnoreCase))
                                        {
                                            handled = false;
                                        }

                                        if (!handled)
                                        {
                                            OpenFile.Open(filePath);
                                        }
                                    }
                                }
                            }
                            if (handled)
                            {
                                HyperlinkModule.Instance.InvokeHyperlink(hyperlinkData);
                            }
                        }
                    }
                }
            }
        }
        private void OnMouseDoubleClick(MouseManager.ResonseInfo eventinfo)
        {
        }
    }
}
