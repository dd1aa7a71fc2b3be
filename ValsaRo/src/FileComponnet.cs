/*
 * Keeps undo/redo stacks, item selection, the recent-file list, resource spots, scene tracks,
 * layers and page snapshots in step with the file manager's lifecycle of files, pages and items.
 * Init sets the manager up, then attaches every handler. Release closes the current file, detaches
 * the handlers and releases the manager last. Each added file gets its own undo/redo stack, which
 * is made current again when that file is switched to and dropped when the file closes. Pages are
 * placed on a scene track using the previous page's TrackIndex, or -1 when there is no previous
 * page. New items get their layers set and a deferred parent-scale fix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using PriviZo.UndoRedo;
using PRIRAVEXCommon;
using GalroRo;
using SylaTec;
using SylaTec.LO;
using UnityEngine;
using static Autofac.DependencyInjection;

namespace ValsaRo
{
    class FileComponnet : IComponent
    {
        public string ComponentName
        {
            get
            {
                return "FileManager";
            }
        }

        /// <summary>
        /// The manager works inside a ResourceManager subfolder of the given directory and is
        /// initialized before any handler is attached; every subscription here has a matching
        /// removal in Release, so a new handler must be added in both places.
        /// </summary>
        public void Init(string tempDirctory)
        {
            tempDirctory = System.IO.Path.Combine(tempDirctory, "ResourceManager");
            FileManager.Instance.Initialize(tempDirctory);

            FileManager.Instance.OnFileAdd += Instance_OnFileAdd;

            FileManager.Instance.OnFileCreateStart += Instance_OnFileCreateStart;
            FileManager.Instance.OnFileCreateCompeleted += Instance_OnFileCreateCompeleted;

            FileManager.Instance.OnFileOpenStart += Instance_OnFileOpenStart;
            FileManager.Instance.OnFileOpenProgressChanged += Instance_OnFileOpenProgressChanged;
            FileManager.Instance.OnFileOpenCompeleted += Instance_OnFileOpenCompeleted;
            FileManager.Instance.OnFileOpenCancel += Instance_OnFileOpenCancel;

            FileManager.Instance.OnFileSaveStart += Instance_OnFileSaveStart;
            FileManager.Instance.OnFileSaveProgressChanged += Instance_OnFileSaveProgressChanged;
            FileManager.Instance.OnFileSaveCompeleted += Instance_OnFileSaveCompeleted;

            FileManager.Instance.OnFileCloseStart += Instance_OnFileCloseStart;
            FileManager.Instance.OnFileCloseProgressChanged += Instance_OnFileCloseProgressChanged;
            FileManager.Instance.OnFileCloseCompeleted += Instance_OnFileCloseCompeleted;

            FileManager.Instance.OnFileSwitchStart += Instance_OnFileSwitchStart;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;

            FileManager.Instance.OnPageRemoved += Instance_OnPageRemoved;
            FileManager.Instance.OnSwitchPageStart += Instance_OnSwitchPageStart;
            FileManager.Instance.OnSwitchPage += Instance_OnSwitchPage;

            FileManager.Instance.OnPageCreated += Instance_OnPageCreated;

            FileManager.Instance.OnItemRemoved += Instance_OnItemRemoved;
            FileManager.Instance.OnItemCreated += Instance_OnItemCreated;

            FileManager.Instance.LoadSceneEventHandler += OnLoadSceneFromFile;

        }

        public void Release()
        {
            // The current file is closed while the handlers are still attached, so any close
            // events this call raises still reach the close handlers below.
            FileManager.Instance.CloseFile(FileManager.Instance.CurrentFile);

            FileManager.Instance.OnFileAdd -= Instance_OnFileAdd;

            FileManager.Instance.OnFileCreateStart -= Instance_OnFileCreateStart;
            FileManager.Instance.OnFileCreateCompeleted -= Instance_OnFileCreateCompeleted;

            FileManager.Instance.OnFileOpenStart -= Instance_OnFileOpenStart;
            FileManager.Instance.OnFileOpenProgressChanged -= Instance_OnFileOpenProgressChanged;
            FileManager.Instance.OnFileOpenCompeleted -= Instance_OnFileOpenCompeleted;
            FileManager.Instance.OnFileOpenCancel -= Instance_OnFileOpenCancel;

            FileManager.Instance.OnFileSaveStart -= Instance_OnFileSaveStart;
            FileManager.Instance.OnFileSaveProgressChanged -= Instance_OnFileSaveProgressChanged;
            FileManager.Instance.OnFileSaveCompeleted -= Instance_OnFileSaveCompeleted;

            FileManager.Instance.OnFileCloseStart -= Instance_OnFileCloseStart;
            FileManager.Instance.OnFileCloseProgressChanged -= Instance_OnFileCloseProgressChanged;
            FileManager.Instance.OnFileCloseCompeleted -= Instance_OnFileCloseCompeleted;

            FileManager.Instance.OnFileSwitchStart -= Instance_OnFileSwitchStart;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;

            FileManager.Instance.OnPageRemoved -= Instance_OnPageRemoved;
            FileManager.Instance.OnSwitchPageStart -= Instance_OnSwitchPageStart;
            FileManager.Instance.OnSwitchPage -= Instance_OnSwitchPage;

            FileManager.Instance.OnPageCreated -= Instance_OnPageCreated;

            FileManager.Instance.OnItemRemoved -= Instance_OnItemRemoved;
            FileManager.Instance.OnItemCreated -= Instance_OnItemCreated;

            FileManager.Instance.LoadSceneEventHandler -= OnLoadSceneFromFile;

            // The manager itself is released only after all handlers are detached.
            FileManager.Instance.Release();
        }

        private void Instance_OnFileAdd(object sender, FileAddEventArgs e)
        {
            // A fresh stack is mapped to the file object itself; the switch handler looks it up by
            // that file and the close handler removes it by that file.
            var stack = new UndoRedoStack();
            UndoRedoManager.Instance.SetStackMappingObject(e.File, stack);
        }

        #region 关闭

        private void Instance_OnFileCloseCompeleted(object sender, FileCloseEventArgs e)
        {
            // The opened path and the global operation list are cleared first, then this file's
            // stack mapping is removed.
            FileUtility.SetOpenedPPTPath(string.Empty);
            UndoRedoManager.Instance.ClearOperation();
            UndoRedoManager.Instance.ClearStackMappingObjectByMappingObject(e.File);
        }

        private void Instance_OnFileCloseProgressChanged(object sender, FileCloseProgressEventArgs e)
        {
        }

        /// <summary>
        /// Parsing of the closing file is stopped and selection is cleared before its content goes
        /// away, so no item from this file stays selected; its resource spots are cleared last.
        /// </summary>
        private void Instance_OnFileCloseStart(object sender, FileCloseEventArgs e)
        {
            //停止解析项目数据
            LOParseManager.Instance.StopParse(e.File);
            //清空选中项
            var selection = Container.Resolve<ItemSelection>();
            selection.Select(null);

            ResFactorySync.Instance.ClearResSpot(e.File);
        }

        #endregion 关闭

        #region 保存

        private void Instance_OnFileSaveCompeleted(object sender, FileSavedEventArgs e)
        {
        }

        private void Instance_OnFileSaveProgressChanged(object sender, FileSaveProgressEventArgs e)
        {
        }

        private void Instance_OnFileSaveStart(object sender, FileSaveStartEventArgs e)
        {
        }

        #endregion 保存

        #region 打开

        private void Instance_OnFileOpenCancel(object sender, FileOpenCancelEventArgs e)
        {
            // A cancelled open resets the opened path the same way a completed close does.
            FileUtility.SetOpenedPPTPath(string.Empty);
        }

        private void Instance_OnFileOpenCompeleted(object sender, FileOpenedEventArgs e)
        {
        }

        private void Instance_OnFileOpenProgressChanged(object sender, FileOpenProgressEventArgs e)
        {
        }

        private void Instance_OnFileOpenStart(object sender, FileOpenStartEventArgs e)
        {
            // The path is recorded when the open begins, and the cancel handler does not remove
            // it, so a cancelled open still stays in the recent list.
            RecentFileManager.Instance.AddNormalFile(e.FilePath);
        }

        #endregion 打开

        #region 创建

        private void Instance_OnFileCreateStart(object sender, EventArgs e)
        {
        }

        private void Instance_OnFileCreateCompeleted(object sender, FileCreateEventArgs e)
        {
        }

        #endregion 创建

        #region 文件切换

        private void Instance_OnFileSwitchStart(object sender, FileSwitchEventArgs e)
        {
            //清空选中项
            var selection = Container.Resolve<ItemSelection>();
            // Selection is cleared before the switch, so an item from the old file is not carried
            // over as selected.
            selection.Select(null);
        }

        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            //更改撤销重做对象
            var stack = UndoRedoManager.Instance.GetMappingObjectStack(e.CurrentFile);
            // The stack fetched here is the one OnFileAdd mapped to this file, so undo and redo
            // act on the file that is now current.
            UndoRedoManager.Instance.SetCurrentUndoRedoStack(e.CurrentFile, stack);

            //隐藏当前文件场景
            if (e.OldFile != null && e.OldFile.Root != null)
            {
                // The old scene is hidden before the new one is shown; on a switch with no
                // previous file, nothing is hidden.
                e.OldFile.Root.SetActive(false);
            }

            //激活当前文件场景
            if (e.CurrentFile != null)
            {
                if (e.CurrentFile.Root != null)
                {
                    e.CurrentFile.Root.SetActive(true);
                }

                // Only when the file has a current page are its root and the main camera placed on
                // that page's scene track.
                if (e.CurrentFile.CurrentPage != null)
                {
                    SceneTrack track = SceneTrackController.Instance.GetSceneTrackByPage(e.CurrentFile.CurrentPage);
                    SceneTrackController.Instance.SetGObjByPPTPoint(e.CurrentFile.CurrentPage?.Root, track, FileManager.Instance.CurrentFile.CurrentPageIndex);
                    SceneTrackController.Instance.SetGObjByCamPoint(CameraManager.MainCamera.gameObject, track);
                }
            }
        }

        #endregion 文件切换

        #region 页切换

        private void Instance_OnSwitchPageStart(object sender, GalroRo.PageSwitchEventArgs e)
        {
            // Switches inside a file that is not current leave the selection untouched.
            if (FileManager.Instance.CurrentFile == e.File)
            {
                //清除item选择
                var selection = Container.Resolve<ItemSelection>();
                selection.Select(null);
            }
        }

        private void Instance_OnSwitchPage(object sender, GalroRo.PageSwitchEventArgs e)
        {
            if (FileManager.Instance.CurrentFile == e.File)
            {
                //重置全局page缩放
                PageScaleController.Instance.SetPageScale(1);

                if (FileManager.Instance.CurrentFile != null)
                {
                    //隐藏上一页scene
                    PageInstance lastPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile,
                        e.LastIndex);
                    // The page at e.LastIndex is hidden only when GetPage finds a page there.
                    if (lastPage != null)
                        lastPage.SetActive(false);

                    //显示当前页scene
                    if (FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        //显示当前页
                        FileManager.Instance.CurrentFile.CurrentPage.SetActive(true);
                        // The scale is captured and held at 1 while the track and camera are
                        // positioned, then restored at the end of this block.
                        float lastPageScale = PageScaleController.Instance.CurrentPageScale;
                        PageScaleController.Instance.SetPageScale(1);

                        //显示背景帘幕
                        int lastIndex =
                            FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, e.CurrentIndex - 1)
                                ?.TrackIndex ?? -1;
                        SceneTrackController.Instance.SetPageSceneTrack(
                            FileManager.Instance.CurrentFile.CurrentPage, e.CurrentIndex,
                            FileManager.Instance.CurrentFile.CurrentPage.TrackIndex, lastIndex, FileManager.Instance.CurrentFile.CurrentPage.PanoramaKey);

                        SceneTrack sceneTrack = SceneTrackController.Instance.GetSceneTrackByPage(FileManager.Instance.CurrentFile.CurrentPage);

                        if (CameraManager.MainCamera != null)
                        {
                            SceneTrackController.Instance.SetGObjByCamPoint(CameraManager.MainCamera.gameObject,
                                sceneTrack);
                        }

                        PageScaleController.Instance.SetPageScale(lastPageScale);
                    }
                }
            }
        }

        #endregion 页切换

        #region 页操作

        private void Instance_OnPageRemoved(object sender, GalroRo.PageRemoveEventArgs e)
        {
            // Resource spots are cleared for every removed page, whether or not the file is
            // current, but only when both the page list and the index list are non-empty.
            if (e.File != null && e.Pages != null && e.Pages.Count > 0 && e.Indexs != null &&
                e.Indexs.Count > 0)
            {
                for (var i = 0; i < e.Pages.Count; i++)
                {
                    ResFactorySync.Instance.ClearResSpot(e.Pages[i]);
                }
            }

            // Selection is cleared only when one of the removed pages is the current page of the
            // current file.
            if (FileManager.Instance.CurrentFile != null && e.File != null &&
                e.File == FileManager.Instance.CurrentFile && e.Pages != null && e.Pages.Count > 0)
            {
                //清除item选择
                for (var i = 0; i < e.Pages.Count; i++)
                {
                    if (e.Pages[i] == FileManager.Instance.CurrentFile.CurrentPage)
                    {
                        var selection = Container.Resolve<ItemSelection>();
                        selection.Select(null);
                    }
                }
            }
        }

        private void Instance_OnPageCreated(object sender, PageCreatedEventArgs e)
        {
            if (e.File != null && e.Pages != null && e.Pages.Count > 0)
            {
                for (var i = 0; i < e.Pages.Count; i++)
                {
                    // For a page created at index 4, the track setup is given index 4, the page's
                    // own TrackIndex and the TrackIndex of page 3, or -1 when no page exists at
                    // index 3.
                    int currentIndex = FileManager.Instance.GetPageIndex(e.File, e.Pages[i]);
                    int lastIndex = currentIndex - 1;
                    
                    // The previous page is looked up in e.File, so pages created in a non-current
                    // file get a neighbour from the same file.
                    int trackIndex = FileManager.Instance.GetPage(e.File, lastIndex)?.TrackIndex ?? -1;
                    int currentPPTIndex = e.Pages[i].TrackIndex;
                    SceneTrackController.Instance.SetPageSceneTrack(e.Pages[i], currentIndex, currentPPTIndex, trackIndex, e.Pages[i].PanoramaKey);

                    // The layer is set before the page is placed on its track point and
                    // snapshotted.
                    LayerUtility.SetLayer(e.Pages[i].Root.transform, LayerId.PPTPage, false);
                    
                    SceneTrack track = SceneTrackController.Instance.GetSceneTrackByPage(e.Pages[i]);
                    // Passes the page's index in the file as the page point index.
                    SceneTrackController.Instance.SetGObjByPPTPoint(e.Pages[i]?.Root, track, currentIndex);
                    
                    // The snapshot is taken after the track placement and layer change, so it
                    // reflects the placed page.
                    SylaTec.SnapshotHelper.SnapshotPage(e.Pages[i]);
                }
            }
        }

        #endregion 页操作

        #region 内容操作

        private void Instance_OnItemRemoved(object sender, GalroRo.ItemRemoveEventArgs e)
        {
            // The page is snapshotted on every item removal, even when the file is not current.
            SylaTec.SnapshotHelper.SnapshotPage(e.Page);

            //刷新选中项
            if (FileManager.Instance.CurrentFile != null && e.File != null && e.File == FileManager.Instance.CurrentFile &&
                e.Page == FileManager.Instance.CurrentFile.CurrentPage)
            {
                var selection = Container.Resolve<ItemSelection>();
                selection.Select(null);
            }
        }

        private void Instance_OnItemCreated(object sender, GalroRo.ItemCreatedEventArgs e)
        {
            if (e.Items != null && e.Items.Count > 0)
            {
                // The items are copied into a local list of BaseInstance before any per-item work
                // is done.
                var items = new List<BaseInstance>();

                for (var i = 0; i < e.Items.Count; i++)
                {
                    items.Add(e.Items[i]);
                }

                for (var i = 0; i < items.Count; i++)
                {
                    BaseInstance item = items[i];
                    // Each item is wrapped on its own, so a failing item is logged and the
                    // remaining items are still processed.
                    try
                    {
                        Task.CreateTask(SetItemParentScale(item, e.Page), true);

                        // The root is first given the PPTItem layer and then the Selectable layer,
                        // each with its own flag.
                        LayerUtility.SetLayer(item.Root.transform, LayerId.PPTItem, true);
                        LayerUtility.SetLayer(item.Root.transform, LayerId.Selectable, false);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex);
                    }
                }
                
                //提前snapshot一次
                SylaTec.SnapshotHelper.SnapshotPage(e.Page);
            }
        }

        /// <summary>
        /// Yields once before checking, so the parent seen is the one the item has after creation.
        /// The parent's scale is reset to one only when it differs, and the page is then
        /// snapshotted after a second yield. When the scale is already one, no extra snapshot is
        /// taken.
        /// </summary>
        private IEnumerator SetItemParentScale(BaseInstance item, PageInstance page)
        {
            yield return null;
            if (item != null && item.Root != null && item.Root.transform.parent != null)
            {
                if (item.Root.transform.parent.localScale != Vector3.one)
                {
                    item.Root.transform.parent.localScale = Vector3.one;
                    yield return null;
                    if (page != null)
                    {
                        SylaTec.SnapshotHelper.SnapshotPage(page);
                    }
                }
            }
        }

        private void OnLoadSceneFromFile(object obj, LoadSceneEventArgs arg)
        {
            // Scene loading requested by the file manager is passed straight to the scene
            // controller.
            PPTSceneController.Instance.LoadSceneFromArgs(arg);
        }

        #endregion 内容操作
    }
}
