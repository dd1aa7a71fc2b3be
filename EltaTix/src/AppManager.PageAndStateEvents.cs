/*
 * Wires page, item and application-state events to the scene, selection, snapshots and UI. Page
 * switches hide the previous page and show the current one. Page creation places each new page
 * root on its scene track. Item creation attaches input, cursor, bounds and event components
 * chosen by the item's runtime type. Removals clear the selection when they touch the current
 * page. Mode changes flip every item control between play and edit and swap the main dialog;
 * `_dlgModelBaseUIs` carries the dialogs hidden on the way into PlayMode back to EditMode. A
 * keyboard listener handles a close shortcut that collects logs, uploads them and ends a fixed
 * list of processes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using BasicOperation;
using CameraManager = SylaTec.CameraManager;
using DG.Tweening;
using PriviZo.DragFile;
using PriviZo.ExtendFileData;
using _3DPPT_IMAGE;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Form;
using PriviZo.Hyperlink;
using GalroRo;
using EltaTix;
using EltaTix.UI.PhotoWall;
using SylaTec;
using PriviZo.Model;
using PriviZo.DataProvider.BaseData;
using GarreLor;
using PriviZo.InputEvent;
using ND3DPPTCommon;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using PriviZo.ShapeComponent;
using PriviZo.ThreeDChart;
using UnityEngine;
using PriviZo.WordCloud;
using PriviZo.DynamicNumber;
using PriviZo.MediaComponent;
using EltaTix.ItemEvent;
using SylaTec.FSM;
using PriviZo.PPTFile;
using Debug = UnityEngine.Debug;
using ItemBounds = PriviZo.ShapeComponent.ItemBounds;
namespace EltaTix
{
    /// <summary>
    /// 主要控制类，负责程序的初始化工作，以及模块之间的通讯
    /// E:事件,关联多个组件,一方故障,会导致另一方故障
    /// D:数据
    /// R:响应
    /// C:控制组件
    /// I:初始化
    /// </summary>
    public partial class AppManager : MonoBehaviour,
        IFocusable, IKeyboardResponser, IClipboardResponser
    {
        /// <summary>
        /// Acts only when the event's file is the current file; switches on other files are
        /// ignored. It deactivates the page at `e.LastIndex`, activates the new current page, binds
        /// that page to its scene track and moves the main camera onto that track. The page scale
        /// is read, held at 1 while the track and camera are set, and the read value is put back
        /// afterwards.
        /// </summary>
        private void Instance_OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            if (FileManager.Instance.CurrentFile == e.File)
            {
                PageScaleController.Instance.SetPageScale(1.0f);
                if (FileManager.Instance.CurrentFile != null)
                {
                    // A null result means nothing is deactivated, and the handler still goes on to
                    // activate the new page.
                    PageInstance lastPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, e.LastIndex);
                    if (lastPage != null)
                    {
                        lastPage.SetActive(false);
                    }
                    if (FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        FileManager.Instance.CurrentFile.CurrentPage.SetActive(true);
                        float savedPageScale = PageScaleController.Instance.CurrentPageScale;
                        PageScaleController.Instance.SetPageScale(1.0f);
                        // This looks up the page before the new one in file order, not the page
                        // that was shown last. Its track index is passed as the previous track, or
                        // -1 when no page is found at that position.
                        PageInstance lastPPT = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, e.CurrentIndex - 1);
                        int lastTrackIndex = lastPPT != null ? lastPPT.TrackIndex : -1;
                        SceneTrackController.Instance.SetPageSceneTrack(FileManager.Instance.CurrentFile.CurrentPage,
                            e.CurrentIndex,
                            FileManager.Instance.CurrentFile.CurrentPage.TrackIndex,
                            lastTrackIndex,
                            FileManager.Instance.CurrentFile.CurrentPage.PanoramaKey);
                        // The track is read back after `SetPageSceneTrack`, so the camera lands on
                        // the track just assigned to this page.
                        var sceneTrack = SceneTrackController.Instance.GetSceneTrackByPage(FileManager.Instance.CurrentFile.CurrentPage);
                        SceneTrackController.Instance.SetGObjByCamPoint(CameraManager.MainCamera.gameObject, sceneTrack);
                        PageScaleController.Instance.SetPageScale(savedPageScale);
                    }
                }
            }
        }
        /// <summary>
        /// Resources tied to each removed page are released only when the file, the page list and
        /// the index list are all present and non-empty. Independently of that, the selection is
        /// cleared if any removed page is the current page of the current file.
        /// </summary>
        private void Instance_OnPageRemoved(object sender, PageRemoveEventArgs e)
        {
            if (e.File != null && e.Pages != null && e.Pages.Count > 0 && e.Indexs != null && e.Indexs.Count > 0)
            {
                for (int i = 0; i < e.Pages.Count; i++)
                {
                    ResFactorySync.Instance.ClearResSpot(e.Pages[i]);
                }
            }
            if (FileManager.Instance.CurrentFile != null && e.File != null && e.File == FileManager.Instance.CurrentFile)
            {
                if (e.Pages != null && e.Pages.Count > 0)
                {
                    for (int i = 0; i < e.Pages.Count; i++)
                    {
                        if (e.Pages[i] == FileManager.Instance.CurrentFile.CurrentPage)
                        {
                            // This runs once for every entry in `e.Pages` that equals the current
                            // page.
                            SelectionManager.Instance.ClearSelection();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For each created page, the page's own index is looked up in the file, and the page
        /// before it supplies the previous track index (-1 when none is found), as in the switch
        /// handler. The root is then moved to the page layer, placed at its track point and
        /// snapshotted. Creation events without a file or with an empty page list are ignored.
        /// </summary>
        private void Instance_OnPageCreated(object sender, GalroRo.PageCreatedEventArgs e)
        {
            if (e.File != null && e.Pages != null && e.Pages.Count > 0)
            {
                for (int i = 0; i < e.Pages.Count; i++)
                {
                    // The index comes from the file, not from the position in `e.Pages`. For
                    // example, a page inserted at file index 3 uses page 2's track index as its
                    // previous track.
                    int pageIndex = FileManager.Instance.GetPageIndex(e.File, e.Pages[i]);
                    int lastPPTIndex = pageIndex - 1;
                    PageInstance lastPPT = FileManager.Instance.GetPage(e.File, lastPPTIndex);
                    int lastTrackIndex = lastPPT != null ? lastPPT.TrackIndex : -1;
                    SceneTrackController.Instance.SetPageSceneTrack(e.Pages[i],
                        pageIndex,
                        e.Pages[i].TrackIndex,
                        lastTrackIndex,
                        e.Pages[i].PanoramaKey);
                    e.Pages[i].Root.transform.SetLayer(LayerId.PPTPage, false);

                    // The track is read back after SetPageSceneTrack, so the page root is placed
                    // on the track that was just set. The page's index in the file is passed along with it.
                    var sceneTrack = SceneTrackController.Instance.GetSceneTrackByPage(e.Pages[i]);
                    SceneTrackController.Instance.SetGObjByPPTPoint(e.Pages[i]?.Root, sceneTrack, pageIndex);
                    // The snapshot is taken after the root has been layered and placed.
                    SnapshotHelper.SnapshotPage(e.Pages[i]);
                }
            }
        }
        /// <summary>
        /// The page is snapshotted whatever file it belongs to. The selection is cleared only when
        /// the item came from the current page of the current file.
        /// </summary>
        private void Instance_OnItemRemoved(object sender, ItemRemoveEventArgs e)
        {
            SnapshotHelper.SnapshotPage(e.Page);
            if (FileManager.Instance.CurrentFile != null && e.File != null && e.File == FileManager.Instance.CurrentFile)
            {
                if (e.Page == FileManager.Instance.CurrentFile.CurrentPage)
                {
                    SelectionManager.Instance.ClearSelection();
                }
            }
        }
        /// <summary>
        /// Sets up every newly created item on `e.Page`. Each item gets a deferred parent-scale
        /// check, item and selectable layers, a `BoxCollider`, type-specific handler components, a
        /// cursor, optional bounds, hyperlink support and event listeners from its data. One
        /// snapshot of the page follows at the end.
        /// </summary>
        private void Instance_OnItemCreated(object sender, ItemCreatedEventArgs e)
        {
            if (e.Items != null && e.Items.Count > 0)
            {
                // The loop walks a copy of the list, so changes to `e.Items` made while components
                // are attached do not shift its indexes.
                List<BaseInstance> backUpItems = new List<BaseInstance>();
                for (int j = 0; j < e.Items.Count; j++)
                {
                    backUpItems.Add(e.Items[j]);
                }
                for (int j = 0; j < backUpItems.Count; j++)
                {
                    var item = backUpItems[j];
                    // Each item has its own try block, so a failure on one item is logged and the
                    // remaining items are still set up.
                    try
                    {
                        // The coroutine runs a frame later, after the item has a parent, and
                        // resets that parent's scale.
                        Task.CreateTask(SetItemParentScale(item, e.Page), true);
                        item.Root.transform.SetLayer(LayerId.PPTItem);
                        item.Root.transform.SetLayer(LayerId.Selectable, false);
                        // A collider is added only if the root has none.
                        var boxColl = item.Root.GetComponent<BoxCollider>();
                        if (boxColl == null)
                        {
                            boxColl = item.Root.AddComponent<BoxCollider>();
                        }
                        // Starts true, and branches that manage their own outline set it to false.
                        // Only items still true at the end get an `ItemBounds` component.
                        bool shootBoundsRay = true;
                        // Only the real-form branch sets this. When it stays null, the generic
                        // `ItemMouseCursor` is added after the type branches.
                        ItemMouseCursor ItemMouseCursor = null;
                        // The first matching type test decides the branch, so an item is
                        // configured by exactly one of these branches.
                        if (item is ItemVideo)
                        {
                            VideoHandler videoHandler = item.Root.GetOrAddComponent<VideoHandler>();
                            videoHandler.itemVideo = (ItemVideo)item;
                            shootBoundsRay = false;
                        }
                        else if (item is ItemAudio)
                        {
                            AudioHandler audioHandler = item.Root.GetOrAddComponent<AudioHandler>();
                            audioHandler.itemAudio = (ItemAudio)item;
                            shootBoundsRay = true;
                        }
                        else if (item is ItemText)
                        {
                            (item as ItemText).LocalScale = Vector3.one;
                            item.Root.GetOrAddComponent<TextHandler>();
                            item.Root.GetOrAddComponent<FocusItemText>();
                            item.Root.GetOrAddComponent<AutoDeleteText>();
                            item.Root.GetOrAddComponent<ItemTextHyperlinkOperation>();
                            shootBoundsRay = false;
                        } 
                        else if (item is ItemImageComp)
                        {
                            // For images, a GIF is paused when its page is not the current page of
                            // the current file. When it is on the current page, only the index is
                            // logged. With no current file, a warning is logged and nothing is
                            // paused. In every case the image event handler is then attached.
                            var imageComp = (ItemImageComp)item;
                            var filePPT = FileManager.Instance.CurrentFile;
                            if (filePPT != null)
                            {
                                var curPage = filePPT.CurrentPage;
                                var currentPageIndex = FileManager.Instance.GetPageIndex(filePPT, curPage);
                                var itemPageIndex = FileManager.Instance.GetPageIndex(filePPT, e.Page);
                                // Both indexes come from the current file. For example, an item
                                // created on page 4 while page 1 is shown gives 1 != 4, and an
                                // animated GIF is paused.
                                if (currentPageIndex == itemPageIndex)
                                {
                                    Debug.Log($" ## Uni Output ## cls:AppManager func:Instance_OnItemCreated info: current Page Index {currentPageIndex}");
                                }
                                else
                                {
                                    // gif 暂停
                                    if (imageComp != null && imageComp.IsGifImage())
                                    {
                                        imageComp.GifCompl.Pause();
                                    }
                                }
                            } else {
                                Debug.LogWarning(" ## Uni Output ## cls:AppManager func:Instance_OnItemCreated info: current File is not Created ! ");
                            }
                            item.Root.GetOrAddComponent<ItemImageEventHandler>();
                        }
                        else if (item is ItemShape2D)
                        {
                            item.Root.GetOrAddComponent<Shape2DHandler>();
                            shootBoundsRay = false;
                        }
                        else if (item is PhotoWallComp)
                        {
                            item.Root.GetOrAddComponent<PhotoWallHandler>();
                            // The finish subscription is removed again in `OnPhotoWallFinish`, so
                            // it fires once per wall.
                            PhotoWallController.AddComponnetIn(item.Root.transform, item as PhotoWallComp);
                            (item as PhotoWallComp).EventOnPhotoWallFinish += OnPhotoWallFinish;
                        }
                        else if (item is ItemFormComp)
                        {
                            ItemDataForm itemDataForm = (item as ItemFormComp).itemDataForm;
                            // Non-real forms get only the SVG handler. Real forms get input,
                            // focus, hyperlink and a form cursor initialised with the item, and
                            // that cursor replaces the generic one.
                            if (!itemDataForm.IsRealItem)
                            {
                                item.Root.GetOrAddComponent<FormSVGHandler>();
                            }
                            else
                            {
                                item.Root.GetOrAddComponent<FormHandler>();
                                item.Root.GetOrAddComponent<FocusItemForm>();
                                item.Root.GetOrAddComponent<ItemFormHyperlinkOperation>();
                                var cursor = item.Root.GetOrAddComponent<FormMouseCursor>();
                                cursor.Init(item as ItemFormComp);
                                ItemMouseCursor = cursor;
                            }
                            shootBoundsRay = false;
                        }
                        else if (item is ItemChart)
                        {
                            var itemDataChart = (item as ItemChart).ItemDataChart;
                            // A chart that is not a real item gets no bounds outline. Both kinds
                            // get the edit listener, handler and focus components.
                            if (!itemDataChart.IsRealItem)
                            {
                                shootBoundsRay = false;
                            }
                            ChartEditListener chartListener = item.Root.AddComponent<ChartEditListener>();
                            item.Root.GetOrAddComponent<ChartHandler>();
                            item.Root.GetOrAddComponent<FocusChart3D>();
                        }
                        else if (item is ItemExtendFile)
                        {
                            item.Root.GetOrAddComponent<ExternalFileHandler>();
                        }
                        else if (item is ItemWordCloud)
                        {
                            item.Root.GetOrAddComponent<WordCloudHandler>();
                            item.Root.GetOrAddComponent<WordCloudPlayControl>();
                            shootBoundsRay = false;
                        }
                        else if( item is HeadFoot.ItemHeadFoot)
                        {
                            shootBoundsRay = false;
                        }
                        else if( item is ItemDynamicNumber )
                        {
                            item.Root.GetOrAddComponent<DynamicNumberHandler>();
                            item.Root.GetOrAddComponent<DynamicNumberPlayControl>();
                            shootBoundsRay = false;
                        }
                        else if( item is ItemMathComp)
                        {
                            // A math item that is not real gets its own handler and no outline. A
                            // real one falls back to the generic `ItemHandler` and keeps the
                            // outline.
                            var itemDataMath = (item as ItemMathComp).itemDataMath;
                            if (!itemDataMath.IsRealItem)
                            {
                                item.Root.GetOrAddComponent<ItemMathHandler>();
                                shootBoundsRay = false;
                            } else {
                                item.Root.GetOrAddComponent<ItemHandler>();
                            }
                        } 
                        else
                        {
                            // Any type not matched above gets the generic handler and keeps the
                            // default outline decision.
                            item.Root.GetOrAddComponent<ItemHandler>();
                        }
                        if (ItemMouseCursor == null)
                        {
                            item.Root.GetOrAddComponent<ItemMouseCursor>();
                        }

                        // items for model list should't be bounds outline.
                        if ( item is PriviZo.Model.ItemModel ){
                            shootBoundsRay = false;
                        }
                        if (shootBoundsRay)
                        {
                            item.Root.AddComponent<ItemBounds>();
                        }
                        // This test is separate from the type chain, so hyperlink support is added
                        // on top of whatever type-specific hyperlink component was attached above.
                        if (item is IHyperlinkInstance)
                        {
                            item.Root.GetOrAddComponent<ItemHyperlinkOperation>();
                        }
                        object ItemEvent;
                        // The `ItemEvent` entry is used only if it is a `List<EventData>`. Any
                        // other value type makes the `as` cast yield null, and no listener is
                        // added.
                        if ( item.Data.ExtraPropDic != null && item.Data.ExtraPropDic.TryGetValue("ItemEvent", out ItemEvent)){
                            var events = ItemEvent as List<EventData>;
                            if (events != null){
                                var eventListener = item.Root.AddComponent<EventListener>();
                                eventListener.SetData(events);
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        LogHelper.LogError(e1);
                    }

                }
                // One snapshot per creation event, taken after all items are set up. It is taken
                // even if some items failed.
                SnapshotHelper.SnapshotPage(e.Page);
            }
        }

        /// <summary>
        /// Unsubscribes first, so each wall reports its finish once, then snapshots the current
        /// page of the current file. That page is not necessarily the page holding the wall.
        /// </summary>
        private void OnPhotoWallFinish(object sender, PhotoWallEventArgs e)
        {
            if (e.PhotoWall != null)
            {
                e.PhotoWall.EventOnPhotoWallFinish -= OnPhotoWallFinish;
                var file = FileManager.Instance.GetFileByItem(e.PhotoWall);
                if (FileManager.Instance.CurrentFile != null)
                {
                    SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                }
            }
        }
        /// <summary>
        /// 图片墙渲染完成
        /// </summary>
        private void OnPhotoWallRender(object sender, PhotoWallEventArgs e)
        {
            if (e.PhotoWall != null)
            {
                var file = FileManager.Instance.GetFileByItem(e.PhotoWall);
                if (FileManager.Instance.CurrentFile != null)
                {
                    SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                }
            }
        }

        /// <summary>
        /// Effect updates refresh the current page snapshot only in EditMode. In PlayMode or with
        /// no current file nothing happens.
        /// </summary>
        private void OnEffectUpdateRender()
        {
            if (PPTStateManager.Instance.CurState == FSMStateEnum.EditMode)
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                }
            }
        }
        /// <summary>
        /// Resolves a resource id to a file path. When the lookup returns null or an empty string,
        /// the input is returned unchanged.
        /// </summary>
        private string TextConvertPath(string path)
        {
            string resolvedPath = ResFactory.Instance.GetFilePathByResourceId(path, "", "", "");
            if (string.IsNullOrEmpty(resolvedPath))
                return path;
            return resolvedPath;
        }
        /// <summary>
        /// Waits one frame so the item is parented. If the parent's scale is not (1,1,1), it resets
        /// it, waits another frame for the change to apply and snapshots the page. If the scale is
        /// already one, no snapshot is taken.
        /// </summary>
        IEnumerator SetItemParentScale(BaseInstance item, PageInstance page)
        {
            yield return null;
            if (item != null && item.Root != null)
            {
                if (item.Root.transform.parent != null && item.Root.transform.parent.localScale != Vector3.one)
                {
                    item.Root.transform.parent.localScale = Vector3.one;
                    yield return null;
                    if (page != null)
                    {
                        SnapshotHelper.SnapshotPage(page);
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the state changes. Entering PlayMode hides each active model dialog and
        /// records it in `_dlgModelBaseUIs`. Entering EditMode shows the recorded dialogs again.
        /// The list is cleared only on the way into PlayMode, so it keeps the last PlayMode's set
        /// until the next one.
        /// </summary>
        private void OnBeforeStateTransition(object sender, StateBeforeTransitionEventArgs e)
        {
            try
            {
                switch (e.TargetState)
                {
                    case FSMStateEnum.None:
                        break;
                    case FSMStateEnum.PlayMode:
                        {
                            _dlgModelBaseUIs.Clear();
                            List<DlgBase> dialogs = UIManager.Instance.GetExistDlgs();
                            if (dialogs != null && dialogs.Count > 0)
                            {
                                foreach (DlgBase dlg in dialogs)
                                {
                                    // Only dialogs that are currently active are recorded, so
                                    // dialogs that were already hidden stay hidden after returning
                                    // to EditMode.
                                    if (dlg is DlgModelBase && dlg.gameObject.activeSelf)
                                    {
                                        DlgModelBase uiBase = (dlg as DlgModelBase);
                                        _dlgModelBaseUIs.Add(uiBase);
                                        UIManager.Instance.ShowDlg(uiBase, false);
                                    }
                                }
                            }
                            break;
                        }

                    case FSMStateEnum.EditMode:
                        {
                            if (_dlgModelBaseUIs != null && _dlgModelBaseUIs.Count > 0)
                            {
                                foreach (DlgModelBase dlg in _dlgModelBaseUIs)
                                {
                                    UIManager.Instance.ShowDlg(dlg, true);
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Runs after the state has changed. Both modes clear the selection and set chart editing
        /// and gizmo interactivity. They walk every item on every page of the current file, calling
        /// `Quit` with the previous state and then `Enter` with the new one on its `IBaseControl`.
        /// They then switch the edit control, the main dialog and, on Windows, file dragging.
        /// </summary>
        private void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
#region 预览状态
            switch (e.CurState)
            {
                case FSMStateEnum.None:
                    break;
                case FSMStateEnum.PlayMode:
                    {
                        try
                        {
                            ChartConfig.IsEdit = false;
                            SelectionManager.Instance.ClearSelection();
                            OperationManager.Instance.Is2DGizmoInteractable = false;
                            if (FileManager.Instance.CurrentFile != null)
                            {
                                for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
                                {
                                    PageInstance pageInstance = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                                    if (pageInstance != null && pageInstance.ListItems != null)
                                    {
                                        for (int j = 0; j < pageInstance.ListItems.Count; j++)
                                        {
                                            BaseInstance itemInstance = pageInstance.GetItem(j);
                                            if (itemInstance != null)
                                            {
                                                // Items whose root has no `IBaseControl` are
                                                // skipped, except photo walls, which get a
                                                // `PhotoWallControl` added on demand and are then
                                                // switched like the rest.
                                                var control = itemInstance.Root?.GetComponent<IBaseControl>();
                                                if (control != null)
                                                {
                                                    // `Quit` receives the state being left before
                                                    // `Enter` receives the new one, so a control can
                                                    // undo mode-specific setup first.
                                                    control.Quit(e.PreState);
                                                    control.Enter(FSMStateEnum.PlayMode);
                                                }
                                                else
                                                {
                                                    if (itemInstance is PhotoWallComp)
                                                    {
                                                        ControlHelper.AddControl<PhotoWallControl>(itemInstance);
                                                        control = itemInstance.Root?.GetComponent<PhotoWallControl>();
                                                        control.Quit(e.PreState);
                                                        control.Enter(FSMStateEnum.PlayMode);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The edit control is exited before the play dialog opens, and file
                            // dragging is turned off on Windows.
                            EditControl.Instance.ExitControl();
                            UIManager.Instance.Open<DlgPlayMode>();
                            if (PlatformUtility.IsWindows)
                            {
                                DragFileManager.Instance.SetDragState(false);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.LogError(ex);
                        }
                        break;
                    }

                case FSMStateEnum.EditMode:
                    {
                        try
                        {
                            ChartConfig.IsEdit = true;
                            SelectionManager.Instance.ClearSelection();
                            OperationManager.Instance.Is2DGizmoInteractable = true;
                            if (FileManager.Instance.CurrentFile != null)
                            {
                                for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
                                {
                                    PageInstance pageInstance = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                                    if (pageInstance != null)
                                    {
                                        // Unlike the PlayMode loop, this loop does not check
                                        // `ListItems` for null before reading its count.
                                        for (int j = 0; j < pageInstance.ListItems.Count; j++)
                                        {
                                            BaseInstance itemInstance = pageInstance.GetItem(j);
                                            if (itemInstance != null)
                                            {
                                                var control = itemInstance.Root?.GetComponent<IBaseControl>();
                                                if (control != null)
                                                {
                                                    control.Quit(e.PreState);
                                                    control.Enter(FSMStateEnum.EditMode);
                                                }
                                                else
                                                {
                                                    if (itemInstance is PhotoWallComp)
                                                    {
                                                        ControlHelper.AddControl<PhotoWallControl>(itemInstance);
                                                        control = itemInstance.Root?.GetComponent<PhotoWallControl>();
                                                        control.Quit(e.PreState);
                                                        control.Enter(FSMStateEnum.EditMode);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // This is the reverse of the PlayMode order: dragging is re-enabled
                            // first, then editing resumes and the main dialog opens.
                            if (PlatformUtility.IsWindows)
                            {
                                DragFileManager.Instance.SetDragState(true);
                            }
                            EditControl.Instance.EnterControl();
                            UIManager.Instance.Open<DlgMain>();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.LogError(ex);
                        }
                        break;
                    }
            }
#endregion
        }

        /// <summary>
        /// Checks shortcuts in order, and the first match wins. The log-viewer shortcut matches but
        /// does nothing, which also stops the later checks. The close shortcut acts only when its
        /// key combination is pressed. An Alt+Ctrl+K combination triggers a test exception outside
        /// the editor.
        /// </summary>
        void GeneralKeyboardEventListener(KeyboardManager.ResonseInfo eventinfo)
        {
            if (eventinfo != null)
            {
                if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ShowLogViewer, eventinfo))
                {

                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ImmediatelyClose, eventinfo))
                {
                    if(ShortcutKeysManager.Instance.GetShortcutCombinationKeysPressed(eventinfo)){
                        LogHelper.Log("## Cs:AppManager | Func:GeneralKeyboardEventListener | Info:组合按键关闭并上传关闭日志" ,LogHelper.LogType.Log);
                        // All paths hang off the roaming application data folder.
                        // `/../LocalLow/...` reaches its sibling `LocalLow` folder.
                        string sourceRoot = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                        string weblogPath = sourceRoot + "/../LocalLow/PriviZo/YanYi/output_log.txt";
                        // The day's log file name is the current date as eight digits (year,
                        // month, day) plus `.log`.
                        string datestr = System.DateTime.Now.ToString("yyyyMMdd") + ".log";
                        string logPath = sourceRoot + "/YanYi/Log/" + datestr;
                        string targetPath = sourceRoot + "/../LocalLow/PriviZo/YanYi/Log";
                        try{
                            // The target folder is deleted with its contents and recreated, so the
                            // copies never collide with existing files. If either source file is
                            // missing, the error is logged and the upload still runs.
                            if(Directory.Exists(targetPath)){
                                Directory.Delete(targetPath, true);
                            }
                            Directory.CreateDirectory(targetPath);
                            string weblogtarget = targetPath + "/output_log.txt";
                            string logtarget = targetPath + "/" + datestr;
                            File.Copy(weblogPath, weblogtarget);
                            File.Copy(logPath, logtarget);
                        }catch(Exception e){
                            LogHelper.LogError(e);
                        }
                        
                        // upload
                        CrashManager.Instance.UploadCloseFile(targetPath);

                        /// kill process
                        var processlist = new List<string>();
                        // `GetProcessesByName` takes names without an extension and matches every
                        // running instance of each name.
                        processlist.Add("YanYi");
                        processlist.Add("Lo");
                        processlist.Add("LoSdkServer");
                        processlist.Add("soffice");
                        processlist.Add("launcher");
                        processlist.Add("GifPlayer");
                        processlist.Add("NDVLCPlayer");
                        processlist.Add("Node");
                        processlist.Add("NatureLanProcess");
                        try
                        {
                            for(int i = 0 ; i < processlist.Count ; i++){
                                Process[] processes = Process.GetProcessesByName(processlist[i]);
                                if (processes != null && processes.Length != 0) {
                                    // Every matching process not already exited is killed. Any
                                    // exception ends the loop silently, which can leave later
                                    // names in the list untouched.
                                    for (int j = processes.Length - 1; j >= 0; j--) {
                                        if (processes[j] != null && !processes[j].HasExited) {
                                            processes[j].Kill();
                                        }
                                    }
                                }
                            }
                        } catch{
                        }

                    }
                }
                else if ((eventinfo.keys.Contains(KeyCode.LeftAlt) || eventinfo.keys.Contains(KeyCode.RightAlt))
                        && (eventinfo.keys.Contains(KeyCode.LeftControl) || eventinfo.keys.Contains(KeyCode.RightControl))
                        && eventinfo.keys.Contains(KeyCode.K))
                { // alt + ctrl + K 模拟crash push
                    // This simulated crash runs only in built players. Inside the editor the
                    // shortcut does nothing.
                    if (!Application.isEditor)
                    {
                        CrashManager.ThrowExceptionTest();
                    }
                }
            }
        }
    }
}
