/*
 * Coordinates the audio and video items on presentation pages with the play/edit state, page and
 * file switches, item selection, window changes and media load failures. Init subscribes each
 * handler to the singleton managers and static events, so Release must later run on the same
 * instance to detach them. The handlers share a set of page-level helpers. EnterPage starts media
 * in Play state, while Reset, SwitchPageReset and LeavePage stop or rewind it. SetVideoShowState
 * and SetPlayHideRule decide when a player panel and the move cursor appear. Manual volume changes
 * become undo/redo operations, and an item whose media fails to load is reported, logged and
 * removed from its page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common;
using DG.Tweening;
using BasicOperation;
using PRIRAVEXCommon;
using GalroRo;
using EltaTix.CursorSystem;
using EltaTix.UndoRedoOperations;
using SylaTec;
using Newtonsoft.Json.Linq;
using PriviZo.DataProvider.BaseData;
using PriviZo.MediaComponent;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using MEC;

namespace EltaTix {
/// <summary>
/// 音视频容器。管理所有音视频控制
/// </summary>
[Autofac.Register(Singleton = true)]
public class MediaPlayControl
{
    /// <summary>
    /// Attaches every handler, then raises the enter event for the state that is already current,
    /// because OnStateTransition only reacts to transitions made after this point. Any exception is
    /// logged and swallowed, so subscriptions made before the failure stay attached.
    /// </summary>
    public void Init()
    {
        try {
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
            MediaModule.Instance.GetCurrentSelectedObjListAction += GetSelectedItem;
            FileManager.Instance.OnFileSwitchStart += Instance_OnFileSwitchStart;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSSwitchCompeleted;
            FileManager.Instance.OnSwitchPage += SwitchPage;
            FileManager.Instance.OnItemCreated += OnItemCreated;

            // ItemSelection comes from the container, not from a static Instance. Release resolves
            // it again, so both calls must return the same object for the -= there to remove this
            // handler.
            var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            itemSelection.onSelectedItemsChanged += OnSelectedItemChanged;

            MediaModuleEvent.OnItemEnterFullScreenPlayEvent.AddListener(OnVideoEnterFullScreen);
            MediaModuleEvent.OnItemExitFullScreenPlayEvent.AddListener(OnVideoExitFullScreen);
            MediaModuleEvent.OnSnapShotEvent.AddListener(OnSnapShot);
            MediaModuleEvent.VideoVolumeManualChanged.AddListener(OnVideoVolumeManualChanged);
            MediaModuleEvent.AudioVolumeManualChanged.AddListener(OnAudioVolumeManualChanged);
            ItemVideo.OnLoadError += OnLoadVideoError;
            ItemAudio.OnLoadError += OnLoadAudioError;

            WindowController.Instance.OnWindowStyleChanged += OnWindowStyleChanged;
            WndProcController.OnMinWindowEvent += OnMinWindowEvent;

            PlayActionControl.Instance.onRollBackAction += OnRevertPageMediaState;
            PlayControl.Instance.OnSwitchTailPage += OnSwitchTailPageEvent; 
            StatisticsMediaModule.Instance.Init();

            // States other than Play and Edit raise neither event.
            var state = PPTStateManager.Instance.CurState;
            switch (state)
            {
                case FSMStateEnum.Play:
                    MediaModuleEvent.OnEnterPlayEvent?.Invoke();
                    break;
                case FSMStateEnum.Edit:
                    MediaModuleEvent.OnEnterEditEvent?.Invoke();
                    break;
            }
        } catch (Exception e) {
            LogHelper.LogError(e);
        }
    }

    /// <summary>
    /// Undoes each subscription made in Init, one for one. Removing a handler that was never added
    /// is a no-op for both C# events and UnityEvent.RemoveListener, so calling this without Init
    /// does not throw on that account.
    /// </summary>
    public void Release()
    {
        PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
        MediaModule.Instance.GetCurrentSelectedObjListAction -= GetSelectedItem;
        FileManager.Instance.OnFileSwitchStart -= Instance_OnFileSwitchStart;
        FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSSwitchCompeleted;
        FileManager.Instance.OnSwitchPage -= SwitchPage;
        FileManager.Instance.OnItemCreated -= OnItemCreated;

        var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
        itemSelection.onSelectedItemsChanged -= OnSelectedItemChanged;

        MediaModuleEvent.OnItemEnterFullScreenPlayEvent.RemoveListener(OnVideoEnterFullScreen);
        MediaModuleEvent.OnItemExitFullScreenPlayEvent.RemoveListener(OnVideoExitFullScreen);
        MediaModuleEvent.OnSnapShotEvent.RemoveListener(OnSnapShot);
        MediaModuleEvent.VideoVolumeManualChanged.RemoveListener(OnVideoVolumeManualChanged);
        MediaModuleEvent.AudioVolumeManualChanged.RemoveListener(OnAudioVolumeManualChanged);
        ItemVideo.OnLoadError -= OnLoadVideoError;
        ItemAudio.OnLoadError -= OnLoadAudioError;

        WindowController.Instance.OnWindowStyleChanged -= OnWindowStyleChanged;
        WndProcController.OnMinWindowEvent -= OnMinWindowEvent;

        PlayActionControl.Instance.onRollBackAction -= OnRevertPageMediaState;
        PlayControl.Instance.OnSwitchTailPage -= OnSwitchTailPageEvent;
        StatisticsMediaModule.Instance.Release();
    }
        
    /// <summary>
    /// Wraps the manual change in an undo/redo operation that keeps both ends of the change. For
    /// example, dragging from 0.5 to 0.8 stores the pair (0.5, 0.8) with the audio item.
    /// </summary>
    private void OnAudioVolumeManualChanged(ItemAudio audio, float oldValue, float newValue)
    {
        UndoRedoItemAudioVolume undoRedoItemVideoVolume = new UndoRedoItemAudioVolume(audio, oldValue, newValue);
        UndoRedoManager.Instance.AddOperation(undoRedoItemVideoVolume);
    }

    /// <summary>
    /// Same as the audio handler, but builds the video-volume operation for an ItemVideo.
    /// </summary>
    private void OnVideoVolumeManualChanged(ItemVideo video, float oldValue, float newValue)
    {
        UndoRedoItemVideoVolume undoRedoItemVideoVolume = new UndoRedoItemVideoVolume(video, oldValue, newValue);
        UndoRedoManager.Instance.AddOperation(undoRedoItemVideoVolume);
    }

    /// <summary>
    /// Snapshots the page that holds the video within the current file. When no file is open,
    /// nothing happens.
    /// </summary>
    private void OnSnapShot(ItemVideo itemVideo) {
        if (FileManager.Instance.CurrentFile != null) {
            var page = FileManager.Instance.CurrentFile.GetPageByItem(itemVideo);
            SnapshotHelper.SnapshotPage(page);
        }
    }

    /// <summary>
    /// While a video plays full screen, dragging and gizmos are turned off and the other videos on
    /// the current page are hidden. OnVideoExitFullScreen reverses all three steps.
    /// </summary>
    private void OnVideoEnterFullScreen(ItemVideo itemVideo)
    {
        PreciseMouseEventManager.Instance.EventHandlerDragEnabled = false;
        EasyGizmoManager.Instance.ShowGizmo(false);
        VideoFullScreenShowState(itemVideo, false);
    }

    private void OnVideoExitFullScreen(ItemVideo itemVideo)
    {
        PreciseMouseEventManager.Instance.EventHandlerDragEnabled = true;
        EasyGizmoManager.Instance.ShowGizmo(true);
        VideoFullScreenShowState(itemVideo, true);
    }

    /// <summary>
    /// Only a change to the full-screen window style is handled. Each page of the current file that
    /// GetPage returns is passed to Reset, which resets its videos and stops all of its audio.
    /// </summary>
    private void OnWindowStyleChanged(object sender, WindowStyleEventArgs e) {
        if (e.Style == WStyle.Fullscreen) {
            if (FileManager.Instance.CurrentFile != null) {
                for (var i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++) {
                    var page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                    if (page != null) {
                        // Reset is called on the MediaPlayControl resolved from the container, not
                        // on this.
                        DependencyInjection.Container.Resolve<MediaPlayControl>().Reset(page);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the same all-pages Reset sweep as OnWindowStyleChanged when the window is minimized.
    /// Restoring the window (false) does nothing.
    /// </summary>
    private void OnMinWindowEvent(bool isMinize) {
        if (isMinize) {
            if (FileManager.Instance.CurrentFile != null) {
                for (var i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++) {
                    var page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                    if (page != null) {
                        DependencyInjection.Container.Resolve<MediaPlayControl>().Reset(page);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides every video on the current page except the one given. It acts only in Play
    /// state and returns without changes in any other state.
    /// </summary>
    private void VideoFullScreenShowState(ItemVideo fullScreenItemVideo, bool isShow)
    {
        if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
        {
            if (PPTStateManager.Instance.CurState != FSMStateEnum.Play) return;
            var list = FileManager.Instance.CurrentFile.CurrentPage.ListItems;
            foreach (var item in list)
            {
                if (item is ItemVideo)
                {
                    var itemVideo =  item as ItemVideo;
                    // This is a reference comparison: the full-screen video is skipped so that it
                    // stays visible while its siblings are hidden.
                    if (itemVideo == fullScreenItemVideo) continue;
                    itemVideo.SetActive(isShow);
                }
            }
        }
    }

    /// <summary>
    /// Gives MediaModule the root GameObjects of the current selection, in selection order. The
    /// list is newly built on each call, so an empty selection or a null result from
    /// GetSelectedItems yields an empty list, never null.
    /// </summary>
    private List<GameObject> GetSelectedItem()
    {
        
        List<GameObject> itemList = new List<GameObject>();
        var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
        List<BaseInstance> baseInstances = itemSelection.GetSelectedItems();
        if (baseInstances != null)
        {
            for (int i = 0; i < baseInstances.Count; i++)
            {
                itemList.Add(baseInstances[i].Root);
            }
        }

        return itemList;
    }

    /// <summary>
    /// 状态切换（播放,编辑）
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnStateTransition(object sender, StateTransitionEventArgs e)
    {
        // Any state other than Play maps to EDIT mode in MediaModule, and this mapping happens
        // even when no file or page is open.
        if (e.CurState == FSMStateEnum.Play)
        {
            MediaModule.Instance.CurPPTState = PPT_MODE.PLAY;
        }
        else
        {
            MediaModule.Instance.CurPPTState = PPT_MODE.EDIT;
        }

        // On entering Play, the page is reset before EnterPage so media starts from a stopped
        // state, and then panels are set up for hover. On entering Edit, the page is reset and
        // left with isLeavePlay false so audio hidden during play is shown again. A snapshot is
        // taken only when SetVideoShowState changed at least one panel.
        if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
        {
            var page = FileManager.Instance.CurrentFile.CurrentPage;
            switch (e.CurState)
            {
                case FSMStateEnum.Play:
                    MediaModuleEvent.OnEnterPlayEvent?.Invoke();
                    Reset(page);
                    EnterPage(page);
                    SetVideoShowState(FileManager.Instance.CurrentFile.CurrentPage.ListItems, false);
                    break;
                case FSMStateEnum.Edit:
                    MediaModuleEvent.OnEnterEditEvent?.Invoke();
                    Reset(page);
                    // The Reset just above has already stopped all audio on this page, so
                    // LeavePage here mainly restores video switch effects and the visibility of
                    // hidden items.
                    LeavePage(page, false, false);
                    if(SetVideoShowState(FileManager.Instance.CurrentFile.CurrentPage.ListItems, true)) {
                        SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 设置为显示，目前仅视频播放-是否隐藏播放面板
    /// </summary>
    /// <param name="items"></param>
    /// <param name="isShow"></param>
    private bool SetVideoShowState(List<BaseInstance> items, bool isShow)
    {
        bool ret = false;
        foreach (var item in items)
        {
            if (item is ItemVideo)
            {
                var itemVideo = item as ItemVideo;
                var data = itemVideo.ItemVideoData;
                bool bAutoPlay = data.StartSetting == PLAYING_SETTING.AUTO_START;
                if (data.bHideWithoutPlaying && !isShow)
                {
                    //editor初始化视频创建完成后为了显示带播放器视频缩略图，要先隐藏播放器面板（!isShow为true）
                    if (!isShow)
                    {
                        //--B2-2889 PPT编辑页-里面插入媒体的视频，选"设为自动播放，且循环播放，鼠标悬浮可自己控制视频暂停/播放功能"，进入编辑状态下会自动播放(预览是正常的);
                        //取消设置播放编辑状态下显示播放器面板（默认初始化视频由上面隐藏）,鼠标放到视频上面播放器面板显示
                        itemVideo.VideoPlayer.MpCtrl.MediaPlayerView.onPointEnter += OnPointerEnterPlayer;
                        // The enter and exit events on the player view both lead to
                        // SetPlayHideRule, which toggles the panel and the move cursor while the
                        // pointer is over the video.
                        itemVideo.VideoPlayer.MpCtrl.MediaPlayerView.onPointerExit += OnPointerExitPlayerPanel;
                        if (!bAutoPlay)
                        {
                            // Here isShow is false, so the panel of a non-autoplay video is
                            // hidden. Autoplay videos are left to the hover handlers alone.
                            itemVideo.VideoPlayer.MpCtrl.MediaPlayerView.SetPlayerPanelVisible(isShow, bAutoPlay, data.bHideWithoutPlaying);
                            ret = true;
                        }
                    }
                }
                else
                {
                    // Reached when isShow is true or the video is not flagged to hide without
                    // playing. The panel is then made visible whatever isShow is.
                    itemVideo.VideoPlayer.MpCtrl.MediaPlayerView.SetPlayerPanelVisible(true, bAutoPlay, data.bHideWithoutPlaying);
                    ret = true;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// The MediaPlayerView is looked up on the event's selectedObject, not on the object under the
    /// pointer. A null object or a missing component leaves everything unchanged, because
    /// SetPlayHideRule returns on null.
    /// </summary>
    private void OnPointerEnterPlayer(PointerEventData eventData)
    {
        GameObject tGB = eventData.selectedObject;
        if (tGB != null)
        {
            var js = tGB.GetComponent<MediaPlayerView>();
            SetPlayHideRule(js, true);
        }
    }

    /// <summary>
    /// Mirror of OnPointerEnterPlayer that passes false, so the panel hides and the SizeAll cursor
    /// is dequeued.
    /// </summary>
    private void OnPointerExitPlayerPanel(PointerEventData eventData)
    {
        GameObject tGB = eventData.selectedObject;
        if (tGB != null)
        {
            var js = tGB.GetComponent<MediaPlayerView>();
            SetPlayHideRule(js, false);
        }
    }

    /// <summary>
    /// PC端播放.暂停按钮需要根据鼠标是否进入选择框来判断，这里cs是从PlayerFinger.js里copy过来的
    /// </summary>
    /// <param name="mPlayerViewCompl"></param>
    /// <param name="isVisible"></param>
    private void SetPlayHideRule(MediaPlayerView mPlayerViewCompl, bool isVisible)
    {
        if (mPlayerViewCompl == null)
            return;
        if (mPlayerViewCompl.IsAutoPlay == true)
        {
            if (mPlayerViewCompl.IsAutoLoopPlay == true)
            {
                if (mPlayerViewCompl.IsAutoLoopPlayHide == true)
                {//循环播放悬浮播放器是否可见
                    // The cursor is pushed or popped before the panel visibility changes, and this
                    // order is the same in all three branches.
                    SetSelectFieldCursor(isVisible, mPlayerViewCompl.PlayerPanel.gameObject);
                    mPlayerViewCompl.SetPlayerPanelVisible(isVisible, mPlayerViewCompl.IsAutoLoopPlay, true);
                }
            }
            else//自动播放模式下暂停和播放状态按钮隐藏
            {
                mPlayerViewCompl.SetPlayerButtonVisible(false);
                if (mPlayerViewCompl.IsAutoPlayHide == true)
                {
                    SetSelectFieldCursor(isVisible, mPlayerViewCompl.PlayerPanel.gameObject);
                    mPlayerViewCompl.SetPlayerPanelVisible(isVisible, mPlayerViewCompl.IsAutoLoopPlay, true);
                }
            }
        }
        else
        {
            SetSelectFieldCursor(isVisible, mPlayerViewCompl.PlayerPanel.gameObject);
            mPlayerViewCompl.SetPlayerPanelVisible(isVisible, mPlayerViewCompl.IsAutoLoopPlay, true);
        }
    }

    /// <summary>
    /// Showing pushes a SizeAll cursor bound to the given object at priority 50. Hiding dequeues by
    /// style alone, so the object passed in plays no part in removal.
    /// </summary>
    public void SetSelectFieldCursor(bool isTrue, GameObject gameObject)
    {
        if (isTrue)
        {
            EltaTix.CursorSystem.CursorManager.Enqueue(new CursorInfo(){cursorStyle = CursorStyle.SizeAll, bindObj = gameObject,priority = 50});
        }
        else
        {
            EltaTix.CursorSystem.CursorManager.Dequeue(EltaTix.CursorSystem.CursorStyle.SizeAll);
        }
    }
    /// <summary>
    /// 编辑模式下，当前页所有Audio/Video item，设置为可见/不可见.慎用，仅限开启、关闭PPT结构和剪裁面板时使用，
    /// 因为如果速度不够快，渲染时机问题，会导致渲染帧当前ItemImage内存图错误（被上一页覆盖了）
    /// 切换至其他界面，也根据情况修改显示规则，现状为Play界面选中视频才显示视频播放界面
    /// </summary>
    private void OnSelectedItemChanged(List<BaseInstance> slctItems)
    {
        if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
        {
            var page = FileManager.Instance.CurrentFile.CurrentPage;
            var baseItems = page.ListItems;
            for (int i = 0; i < baseItems.Count; i++)
            {
                ItemVideo itemVideo = baseItems[i] as ItemVideo;

                if (itemVideo != null)
                {
                    bool itemIsSelected = false;
                    if (slctItems != null)
                    {
                        for (int j = 0; j < slctItems.Count; j++)
                        {
                            if (baseItems[i] == slctItems[j])
                            {
                                itemIsSelected = true;
                                break;
                            }
                        }
                    }
                    // This runs for every video on the page, so selecting one video hides the
                    // controls of all the others.
                    itemVideo.SetMediaPlrCtrlsVisible(itemIsSelected);
                }

                ItemAudio item = baseItems[i] as ItemAudio;
                if (item != null)
                {
                    bool itemIsSelected = false;
                    if (slctItems != null)
                    {
                        for (int j = 0; j < slctItems.Count; j++)
                        {
                            if (baseItems[i] == slctItems[j])
                            {
                                itemIsSelected = true;
                                break;
                            }
                        }
                    }

                    // When the controller check fails, the visibility is applied two frames later
                    // through a MEC coroutine. If the check still fails at that point, the update
                    // is dropped.
                    if(item.AudioController)
                    {
                        item.AudioController.ShowControlPanel(itemIsSelected);
                    }
                    else
                    {
                        // itemIsSelected is a fresh local for each loop pass, so the delayed
                        // callback applies the selection state as it was when this ran.
                        Timing.RunCoroutine(MyCoroutine.Instance.WaitFrame(2, () =>
                        {
                            if(item.AudioController)
                            {
                                item.AudioController.ShowControlPanel(itemIsSelected);
                            }
                        }));
                    }
                }
            }
        }
    }

    /// <summary>
    /// 重置 播放
    /// 音视频不随页面变化的重置；
    /// 跳页重置
    /// </summary>
    /// <param name="pageInst"></param>
    public void Reset(PageInstance pageInst)
    {
        if (pageInst == null || pageInst.ListItems == null) return;
        List<BaseInstance> items = pageInst.ListItems;
        if (items == null) return;
        if (items.Count <= 0) return;

        for (var i = 0; i < items.Count; ++i)
        {
            ItemVideo itemVp = items[i] as ItemVideo;
            if (itemVp != null)
            {
                itemVp.Reset();
            }
            ItemAudio itemAudio = items[i] as ItemAudio;
            if (itemAudio != null)
            {
                itemAudio.Stop();
            }
        }
    }

    /// <summary>
    /// 跳页重置
    /// </summary>
    /// <param name="pageInst"></param>
    public void SwitchPageReset(PageInstance pageInst)
    {
        if (pageInst == null || pageInst.ListItems == null) return;
        List<BaseInstance> items = pageInst.ListItems;
        if (items == null) return;
        if (items.Count <= 0) return;

        for (var i = 0; i < items.Count; ++i)
        {
            ItemVideo itemVp = items[i] as ItemVideo;
            if (itemVp != null)
            {
                itemVp.Reset();
            }
            ItemAudio itemAudio = items[i] as ItemAudio;
            if (itemAudio != null)
            {
                if (PPTStateManager.Instance.CurState == FSMStateEnum.Play && itemAudio.IsCrossPPTPlay == true)
                    continue;
                else
                    itemAudio.Stop();
            }
        }
    }

    /// <summary>
    /// 进入页 素材初始化播放
    /// </summary>
    /// <param name="pageInst"></param>
    public void EnterPage(PageInstance pageInst)
    {
        if (pageInst == null || pageInst.ListItems == null) return;
        List<BaseInstance> items = pageInst.ListItems;
        if (items == null)
            return;
        for (var i = 0; i < items.Count; ++i)
        {
            if(items[i] is ItemVideo)
            {
                ItemVideo itemVp = items[i] as ItemVideo;
                if (itemVp != null)
                {
                    if(PPTStateManager.Instance.CurState == FSMStateEnum.Play)
                    {
                       itemVp.PrePlay();
                    }
                   
                }
            }
            else if (items[i] is ItemAudio)
            {
                ItemAudio itemAudio = items[i] as ItemAudio;
                if (itemAudio != null)
                {
                    if (PPTStateManager.Instance.CurState == FSMStateEnum.Play)
                    {
                        if (itemAudio.StartType == AudioStartType.Auto)
                        {
                            itemAudio.Play();
                        }
                        if(itemAudio.IsHideWhenPlay)//播放时隐藏
                        {
                            itemAudio.SetActive(false);
                        } 
                        else//不隐藏需要截图
                        {
                            SnapshotHelper.SnapshotPage(pageInst);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Used by OnStateTransition with (false, false) and by OnPlayStateSwitchPage with (true,
    /// backward). isLeavePlay controls whether audio hidden while playing is shown again.
    /// isSwitchToPrev forces cross-page audio to stop.
    /// </summary>
    private void LeavePage(PageInstance pageInst, bool isLeavePlay, bool isSwitchToPrev)
    {
        if (pageInst == null || pageInst.ListItems == null) return;
        List<BaseInstance> items = pageInst.ListItems;
        for (var i = 0; i < items.Count; ++i)
        {
            ItemVideo itemVideo = items[i] as ItemVideo;
            if (itemVideo != null)
            {
                // The video's stored switch-effect setting is saved, turned off around PostPlay,
                // then written back. PostPlay therefore runs without the effect, while the item
                // keeps its configured value.
                var isSwitchEffect = itemVideo.ItemVideoData.IsSwitchEffect;
                itemVideo.SetMediaPlrSwitchEffect(false);
                itemVideo.PostPlay();
                itemVideo.SetMediaPlrSwitchEffect(isSwitchEffect);
                // Videos flagged to hide until played are left inactive, and every other video is
                // re-activated.
                if (!itemVideo.ItemVideoData.bHideWithoutPlaying)
                    itemVideo.SetActive(true);
            }

            ItemAudio itemAudio = items[i] as ItemAudio;
            if (itemAudio != null)
            {
                if (itemAudio.IsHideWhenPlay && isLeavePlay == false)
                {
                    itemAudio.SetActive(true);
                }
                // The single | evaluates both operands, and for booleans the result matches ||.
                // Cross-page audio moving forward gives false|false, so it keeps playing. Moving
                // back gives true, so it stops.
                if (itemAudio.IsCrossPPTPlay == false | isSwitchToPrev)
                {
                    itemAudio.Stop();
                }
            }
        }
    }

    /// <summary>
    /// 新建Item
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnItemCreated(object sender, ItemCreatedEventArgs e) {
        // An empty batch returns before any state check.
        if (e.Items.Count == 0) return;

        if (PPTStateManager.Instance.CurState == FSMStateEnum.Play) {
            foreach (var item in e.Items) {
                // The current page is re-read for each item. Items whose e.Page is not that page
                // are not started, but videos among them still get the full-screen option.
                var currPPTPage = FileManager.Instance.CurrentFile.CurrentPage;
                if (currPPTPage == null) continue;

                if (item.Root != null && item.Root.activeSelf) {
                    if (item is ItemVideo) {
                        var vItem = item as ItemVideo;
                        if (e.Page == currPPTPage) {
                            // The delegate is declared as null first so the lambda can refer to
                            // itself and unsubscribe after its first run.
                            Action loadMovieCompletedAct = null;
                            loadMovieCompletedAct = () => {
                                if (vItem != null && vItem.VideoPlayer != null) {
                                    // DoPlayMedia waits one frame before checking the auto-start
                                    // setting, so playback begins a frame after loading completes.
                                    Task.CreateTask(DoPlayMedia(vItem), true);
                                    if (vItem.ItemVideoData.FullScreenMode == FullScreenMode.Auto_FullScreen) {
                                        vItem.SetMediaPlrFullScreen();
                                    }
                                    vItem.VideoPlayer.OnLoadMovieCompletedEvent -= loadMovieCompletedAct;
                                }
                            };
                            vItem.VideoPlayer.OnLoadMovieCompletedEvent += loadMovieCompletedAct;
                        }
                        // This runs for every active video in the batch, whichever page it belongs
                        // to.
                        vItem.VideoPlayer.MpCtrl.MediaPlayerView.PlayerPanel.SetCanFullScreen(true);
                    } else if (item is ItemAudio) {
                        if (e.Page == currPPTPage) {
                            var audioItem = item as ItemAudio;
                            if (audioItem.StartType == AudioStartType.Auto) {
                                // A false return is treated as the audio not being ready yet, and
                                // playback is retried once the audio finishes creating.
                                var playRet = audioItem.Play();
                                if (!playRet)
                                {
                                    //等待音频加载完成后再次播放
                                    UnityAction AudioCreateCompletedAct = null;
                                    // This uses the same self-removing pattern as the video
                                    // handler: after the retry, it unsubscribes itself from
                                    // OnAudioCreateCompletedCallback.
                                    AudioCreateCompletedAct = () =>
                                           {
                                               if (audioItem != null)
                                               {
                                                   audioItem.Play();
                                                   audioItem.OnAudioCreateCompletedCallback -= AudioCreateCompletedAct;
                                               }

                                           };
                                    audioItem.OnAudioCreateCompletedCallback += AudioCreateCompletedAct;
                                }
                                
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// PPT切换页面时候 素材的播放状态更新
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void SwitchPage(object sender, PageSwitchEventArgs e) {
        // Both lookups are null-checked below, and the state branch runs before the new-page null
        // check.
        PageInstance pInst = FileManager.Instance.GetPage(e.File, e.CurrentIndex);
        PageInstance pevPageInst = FileManager.Instance.GetPage(e.File, e.LastIndex);

        if (PPTStateManager.Instance.CurState == FSMStateEnum.Play) {
            if (pevPageInst != null) {
                if (pevPageInst.ListItems != null) {
                    SetVideoShowState(pevPageInst.ListItems, true);
                }
            }

            if (pInst != null) {
                if (pInst.ListItems != null) {
                    SetVideoShowState(pInst.ListItems, false);
                }
            }
        } else
        {
            StopAudiosInPage(pevPageInst);
        }

        if (pInst != null) {
            if (pevPageInst != null) {
                // Passing false makes SetPageAudioState activate the audio items: every one of
                // them in Edit, and the hide-when-play ones in Play.
                SetPageAudioState(pevPageInst, false); 
                SwitchPageReset(pevPageInst);//prev page 
                StopVideosInPage(pevPageInst);
            }
            EnterPage(pInst); // current page
        }
    }

    /// <summary>
    /// 切换文件前，停止音频播放
    /// </summary>
    private void Instance_OnFileSwitchStart(object sender, FileSwitchEventArgs e) {
        if (e.OldFile != null) {
            StopAudiosInPage(e.OldFile.CurrentPage);
            //为了解决卡顿问题，需要暂停p视频，这里为了防止滚动动画crash，先stop
            StopVideosInPage(e.OldFile.CurrentPage);
        }
    }

    /// <summary>
    /// 切换文件开始播放
    /// </summary>
    private void Instance_OnFileSSwitchCompeleted(object sender, FileSwitchEventArgs e) {
        if (e.CurrentFile != null) {
            if (e.CurrentFile.CurrentPage != null) {
                EnterPage(e.CurrentFile.CurrentPage);
            }
        }
    }

    /// <summary>
    /// Leaves the previous page with isLeavePlay true, so audio hidden during play stays hidden.
    /// Moving backward (curPageIndex &lt; pevPageIndex) also stops cross-page audio and hides the
    /// new page's hide-when-play audio. Example: going from 5 to 3 passes true to both calls. Going
    /// from 3 to 5 passes false to LeavePage and skips SetPageAudioState.
    /// </summary>
    public void OnPlayStateSwitchPage(int pevPageIndex, int curPageIndex) {
        PageInstance pInst = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, pevPageIndex);
        if (pInst != null) {
            LeavePage(pInst, true, curPageIndex < pevPageIndex);
            if (curPageIndex < pevPageIndex) {
                PageInstance pPageInst = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, curPageIndex);
                if (pPageInst != null) {
                    SetPageAudioState(pPageInst, curPageIndex < pevPageIndex);
                }
            }
        }
    }

    /// <summary>
    /// The yield returns null to defer by one frame. The start setting is read after that frame, so
    /// a change made in between is honoured.
    /// </summary>
    private IEnumerator DoPlayMedia(ItemVideo item) {
        yield return null;
        if (item.ItemVideoData.StartSetting == PLAYING_SETTING.AUTO_START) {
            item.Play();
        }
    }

    /// <summary>
    /// 设置当前音频播放状态
    /// </summary>
    /// <param name="page"></param>
    /// <param name="isSwitchPrePage">是否是切换上一页</param>
    private void SetPageAudioState(PageInstance page, bool isSwitchPrePage) {
        if (page != null && page.ListItems != null) {
            var pageItemList = page.ListItems;
            for (int i = 0; i < pageItemList.Count; i++) {
                var itemAudio = pageItemList[i] as ItemAudio;
                if (itemAudio != null) {
                    var audioItem = pageItemList[i] as ItemAudio;
                    var curPPTState = PPTStateManager.Instance.CurState;
                    if(curPPTState== FSMStateEnum.Edit) {
                        audioItem.SetActive(true);
                    }
                    else {
                        if (audioItem.IsHideWhenPlay) {
                            audioItem.SetActive(!isSwitchPrePage);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 撤销、返回
    /// </summary>
    public void OnRevertPageMediaState(string itemId)
    {
        if (PPTStateManager.Instance.CurState == FSMStateEnum.Play)
        {
            var page = FileManager.Instance.CurrentFile.CurrentPage;
            if(page != null && page.ListItems != null)
            {
                List<BaseInstance> pageItemList = page.ListItems;
                for (var i = 0; i < pageItemList.Count; ++i)
                {
                    if (pageItemList[i] is ItemVideo)
                    {
                        ItemVideo itemVp = pageItemList[i] as ItemVideo;
                        if (itemVp.ItemVideoData.Id == itemId)
                        {
                            itemVp.PrePlay();
                            break;
                        }
                    }
                    else if (pageItemList[i] is ItemAudio)
                    {
                        ItemAudio itemAudio = pageItemList[i] as ItemAudio;
                        if (itemAudio.ItemDataAudio.Id == itemId)
                        {
                            if (itemAudio.StartType == AudioStartType.Auto)
                            {
                                itemAudio.Play();
                            }
                            if (itemAudio.IsHideWhenPlay)
                            {
                                itemAudio.SetActive(false);
                            }
                            else
                            {
                                SnapshotHelper.SnapshotPage(page);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops audio on every page of the current file, but video only on the current page.
    /// </summary>
    private void OnSwitchTailPageEvent(object sender, EventArgs e)
    {
        //转起立即指向尾页停止声音
        StopAudiosInFile();
        StopVideosInPage(FileManager.Instance.CurrentFile.CurrentPage);
    }

    /// <summary>
    /// 停止当前文件所有的音频
    /// </summary>
    private void StopAudiosInFile()
    {
        if(FileManager.Instance.CurrentFile == null)
            return;
        for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
        {
            PageInstance pInst = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
            if (pInst != null)
            {
                StopAudiosInPage(pInst);
            }
        }
    }

    /// <summary>
    /// 停止Page的音频
    /// </summary>
    /// <param name="page"></param>
    private void StopAudiosInPage(PageInstance page)
    {
        if (page != null && page.ListItems != null)
        {
            for (int i = 0; i < page.ListItems.Count; i++)
            {
                ItemAudio audioItem = page.ListItems[i] as ItemAudio;
                if (audioItem != null)
                {
                    audioItem.Stop();
                }
            }
        }
    }

    /// <summary>
    /// 停止Page的视频
    /// </summary>
    /// <param name="page"></param>
    private void StopVideosInPage(PageInstance page)
    {
        if (page != null && page.ListItems != null)
        {
            for (int i = 0; i < page.ListItems.Count; i++)
            {
                ItemVideo videoItem = page.ListItems[i] as ItemVideo;
                if (videoItem != null)
                {
                    videoItem.Stop();
                }
            }
        }
    }

    /// <summary>
    /// 暂停Page的视频
    /// </summary>
    /// <param name="page"></param>
    private void PauseVideosInPage(PageInstance page)
    {
        if (page != null && page.ListItems != null)
        {
            for (int i = 0; i < page.ListItems.Count; i++)
            {
                ItemVideo videoItem = page.ListItems[i] as ItemVideo;
                if (videoItem != null)
                {
                    videoItem.Pause();
                }
            }
        }
    }

    /// <summary>
    /// 播放Page的视频
    /// </summary>
    /// <param name="page"></param>
    private void PlayVideosInPage(PageInstance page)
    {
        if (page != null && page.ListItems != null)
        {
            for (int i = 0; i < page.ListItems.Count; i++)
            {
                ItemVideo videoItem = page.ListItems[i] as ItemVideo;
                if (videoItem != null && videoItem.ItemVideoData.MediaMode == MEDIA_MODE.STREAMING)
                {
                    videoItem.Play();
                }
            }
        }
    }

    /// <summary>
    /// Shows an alert and logs the exception, then deletes the failing video through
    /// ArtificialOperationItem.OnDeleteItem followed by FileManager.RemoveItem. If the owning file
    /// or page cannot be found, only the alert and log happen.
    /// </summary>
    private void OnLoadVideoError(Exception arg0, ItemVideo itemVideo) {
        DlgAlertBox.Show(DlgAlertBox.AlertType.Yes, MultiLanguageDef.COMMON_NOTIFY, MultiLanguageDef.Load_Res_Error, null, null);
        LogHelper.LogError(arg0);
        FileInstance targetFile = FileManager.Instance.GetFileByItem(itemVideo);
        if (targetFile != null) {
            PageInstance targetPage = targetFile.GetPageByItem(itemVideo);
            if (targetPage != null) {
                DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnDeleteItem(targetFile, targetPage, itemVideo);
                FileManager.Instance.RemoveItem(targetFile, targetPage, itemVideo); //移除无法播放的视频资源
            }
        }
    }

    /// <summary>
    /// Audio counterpart of OnLoadVideoError: it shows the same alert, logs the error, and removes
    /// the audio item from its page when the page is found.
    /// </summary>
    private void OnLoadAudioError(Exception arg0, ItemAudio itemAudio) {
        DlgAlertBox.Show(DlgAlertBox.AlertType.Yes, MultiLanguageDef.COMMON_NOTIFY, MultiLanguageDef.Load_Res_Error, null, null);
        LogHelper.LogError(arg0);
        FileInstance targetFile = FileManager.Instance.GetFileByItem(itemAudio);
        if (targetFile != null) {
            PageInstance targetPage = targetFile.GetPageByItem(itemAudio);
            if (targetPage != null) {
                DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnDeleteItem(targetFile, targetPage, itemAudio);
                FileManager.Instance.RemoveItem(targetFile, targetPage, itemAudio); //移除无法播放的音频资源
            }
        }
    }

    private bool isInit = false;
}
}
