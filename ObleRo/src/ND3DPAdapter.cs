/*
 * Opens, saves and edits packaged 3D documents made of a file scene, numbered page scenes and
 * other resource scenes, reporting progress and results through events whose handlers are held in
 * WeakEvent fields. Open requests queue in a locked list and are loaded one at a time, with
 * openingFilePath marking a package read in progress; opens that finish or fail hand off to
 * InvokeFileOpenCompeleted, which dequeues the entry and starts the next live one. Loading runs as
 * chained iterators: DoLoad reads the package and sorts its scenes, LoadFileScene builds the file
 * scene, and LoadPageScene builds pages in page-number order, each step scheduled from the
 * previous step's callback. Cancelling clears an entry's TaskState, which the steps check before
 * scheduling more work. Save, add and delete find scenes through ND3DPSceneManager's
 * instance-to-scene map, which loading and the Add methods fill.
 */
using SceneMgr;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider;

using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using ND3DPPTCommon;

namespace ObleRo
{
    /// <summary>
    /// Marked with Singleton = true, so the open queue, the openingFilePath flag and the timing
    /// fields are shared state for everything that resolves this adapter.
    /// </summary>
    [Autofac.Register(Singleton =true)]
    public class ND3DPAdapter : IFileAdapter
    {
        /// <summary>
        /// 正在打开文件列表
        /// </summary>
        List<OpenFileInfo> listOpenFiles = new List<OpenFileInfo>();
        /// <summary>
        /// Path of the package whose LoadPackageFromLocalFile call is waiting for its completion
        /// callback; empty means no read is active. Load, StopLoad and InvokeFileOpenCompeleted
        /// start a new DoLoad only while it is empty. It is cleared as soon as the package callback
        /// runs, before the file and page scenes are built.
        /// </summary>
        private string openingFilePath = string.Empty;

        #region 事件
        /// <summary>
        /// 文件加载成功之后
        /// </summary>
        public event EventHandler<FileLoadCompeletedEventArgs> FileLoadCompeleted
        {
            // Raised by LoadFileScene once the file scene's build reports back, before any page is
            // built, with Result false when the build failed.
            add { this.weakFileLoadCompeleted.Add(value); }
            remove { this.weakFileLoadCompeleted.Remove(value); }
        }
        /// <summary>
        /// Handlers are kept in this WeakEvent field rather than a delegate field, and the code
        /// fires them with Raise on the field; the same pattern holds for every event below.
        /// </summary>
        WeakEvent<EventHandler<FileLoadCompeletedEventArgs>> weakFileLoadCompeleted = new WeakEvent<EventHandler<FileLoadCompeletedEventArgs>>();
        /// <summary>
        /// 页面加载开始
        /// </summary>
        public event EventHandler<PageLoadStartEventArgs> PageLoadStart
        {
            // Raised by LoadPageScene just before each page's build is requested, with the 0-based
            // page index and the number of page scenes found.
            add { this.weakPageLoadStart.Add(value); }
            remove { this.weakPageLoadStart.Remove(value); }
        }
        WeakEvent<EventHandler<PageLoadStartEventArgs>> weakPageLoadStart = new WeakEvent<EventHandler<PageLoadStartEventArgs>>();
        /// <summary>
        /// 文件中页面加载成功之后
        /// </summary>
        public event EventHandler<PageLoadCompeletedEventArgs> PageLoadCompeleted
        {
            // Raised after every page build reports back, including failed ones, which carry
            // Result false and a null PageInstance.
            add { this.weakPageLoadCompeleted.Add(value); }
            remove { this.weakPageLoadCompeleted.Remove(value); }
        }
        WeakEvent<EventHandler<PageLoadCompeletedEventArgs>> weakPageLoadCompeleted = new WeakEvent<EventHandler<PageLoadCompeletedEventArgs>>();
        /// <summary>
        /// 元素加载成功之后 每处理的一个页面会触发一次
        /// </summary>
        public event EventHandler<ItemLoadCompeletedEventArgs> ItemLoadCompeleted
        {
            // Fired at most once per page, and only when the page yielded an instance and at least
            // one child with an instance.
            add { this.weakItemLoadCompeleted.Add(value); }
            remove { this.weakItemLoadCompeleted.Remove(value); }
        }
        WeakEvent<EventHandler<ItemLoadCompeletedEventArgs>> weakItemLoadCompeleted = new WeakEvent<EventHandler<ItemLoadCompeletedEventArgs>>();

        /// <summary>
        /// 文件打开进度反馈
        /// </summary>
        public event EventHandler<FileOpenProgeressEventArgs> FileOpenProgressChanged
        {
            // Forwarded from the package read's progress callback while the open has not been
            // cancelled.
            add { this.weakFileOpenProgressChanged.Add(value); }
            remove { this.weakFileOpenProgressChanged.Remove(value); }
        }
        WeakEvent<EventHandler<FileOpenProgeressEventArgs>> weakFileOpenProgressChanged = new WeakEvent<EventHandler<FileOpenProgeressEventArgs>>();
        /// <summary>
        /// 文件打开完成之后
        /// </summary>
        public event EventHandler<FileOpenCompeletedEventArgs> FileOpenCompeleted
        {
            // Raised once for each open that finishes or fails, from InvokeFileOpenCompeleted or,
            // for an empty or missing path, straight from Load. A cancelled open does not raise
            // it.
            add { this.weakFileOpenCompeleted.Add(value); }
            remove { this.weakFileOpenCompeleted.Remove(value); }
        }
        WeakEvent<EventHandler<FileOpenCompeletedEventArgs>> weakFileOpenCompeleted = new WeakEvent<EventHandler<FileOpenCompeletedEventArgs>>();
        /// <summary>
        /// 文件保存成功之后
        /// </summary>
        public event EventHandler<FileSaveCompeletedEventArgs> FileSaveCompeleted
        {
            // Raised once per Save call: either from the save callback with its success flag, or
            // from Save's fallback with Result false.
            add { this.weakFileSaveCompeleted.Add(value); }
            remove { this.weakFileSaveCompeleted.Remove(value); }
        }
        WeakEvent<EventHandler<FileSaveCompeletedEventArgs>> weakFileSaveCompeleted = new WeakEvent<EventHandler<FileSaveCompeletedEventArgs>>();
        /// <summary>
        /// 保存进度
        /// </summary>
        public event EventHandler<FileSaveProgressEventArgs> FileSaveProgress
        {
            add { this.weakFileSaveProgress.Add(value); }
            remove { this.weakFileSaveProgress.Remove(value); }
        }
        WeakEvent<EventHandler<FileSaveProgressEventArgs>> weakFileSaveProgress = new WeakEvent<EventHandler<FileSaveProgressEventArgs>>();

        /// <summary>
        /// 开始加载场景
        /// </summary>
        public event EventHandler<StartLoadSceneEventArgs> StartLoadSceneHandler
        {
            // Raised from DoLoad once for every SOUND node found in a resource scene, carrying
            // that scene's ids and the node's build parameter.
            add { weakStartLoadSceneEvt.Add(value); }
            remove { weakStartLoadSceneEvt.Remove(value); }
        }
        WeakEvent<EventHandler<StartLoadSceneEventArgs>> weakStartLoadSceneEvt = new WeakEvent<EventHandler<StartLoadSceneEventArgs>>();
        #endregion
        /// <summary>
        /// 释放文件实例
        /// </summary>
        public void Release()
        {
            // Drops every queued entry without clearing TaskState or deleting any scenes; a
            // package read already waiting on its callback still runs that callback with its
            // captured OpenFileInfo.
            lock(listOpenFiles)
            {
                listOpenFiles.Clear();
            }
            // With the flag empty, the next Load starts at once even if an earlier package read
            // has not called back yet.
            openingFilePath = string.Empty;
        }
        #region 打开文件

        /// <summary>
        /// 加载文件
        /// </summary>
        /// <param name="filePath"></param>
        public void Load(string filePath)
        {
            // An empty or missing path queues nothing; FileOpenCompeleted is raised at once with
            // only FilePath set, so the caller still gets an answer.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                // AddOpenFileInfo refuses a path already in the list, so asking to open a file
                // that is still pending only logs and returns.
                if(AddOpenFileInfo(filePath))
                {
                    // Only the request that brings the list to exactly one entry starts loading;
                    // later requests wait and are started when the current open ends. Example:
                    // while A is loading, Load(B) makes the count 2, so B waits for A's
                    // completion.
                    if (GetOpenFileInfoCount() == 1)
                    {
                        OpenFileInfo openFileInfo = GetNextOpenFileInfo();
                        // Guards against a second package read running alongside one still in
                        // progress; in that case the state is logged and the entry stays queued.
                        if (openFileInfo != null && string.IsNullOrEmpty(openingFilePath))
                        {
                            // DoLoad is an iterator, so it is handed to Task.CreateTask to be run
                            // instead of being called directly.
                            Task.CreateTask(DoLoad(openFileInfo), true);
                        }
                        else
                        {
                            LogHelper.Log(string.Format("3DPAdapter load openfileinfo taskstate {0} path {1} openingFilePath {2}",
                                openFileInfo?.TaskState, filePath, openingFilePath), LogHelper.LogType.WriteAndPost);
                        }
                    }
                }
                else
                {
                    LogHelper.Log(string.Format("3DPAdapter load has contain openfileinfo {0}",filePath),LogHelper.LogType.WriteAndPost);
                    return;
                }
            }
            else
            {
                FileOpenCompeletedEventArgs fileOpenArg = new FileOpenCompeletedEventArgs();
                fileOpenArg.FilePath = filePath;
                weakFileOpenCompeleted.Raise(this, fileOpenArg);
            }
        }

        /// <summary>
        /// 停止加载文件
        /// </summary>
        /// <param name="openFileInfo"></param>
        void StopLoad(OpenFileInfo openFileInfo)
        {
            // Used by the load steps when they find TaskState cleared; it works by path, so an
            // entry already gone from the list is not found and only the start-next step runs.
            if(openFileInfo != null)
            {
                StopLoad(openFileInfo.FilePath);
            }
        }
        /// <summary>
        /// 停止加载文件
        /// </summary>
        /// <param name="filePath"></param>
        public void StopLoad(string filePath)
        {
            if(!string.IsNullOrEmpty(filePath))
            {
                OpenFileInfo openFileInfo = GetOpenFileInfo(filePath);
                if (openFileInfo != null)
                {
                    // Clearing TaskState is the cancellation signal: DoLoad, its callbacks,
                    // LoadFileScene and LoadPageScene check it before continuing, and
                    // GetNextOpenFileInfo skips entries where it is false.
                    openFileInfo.TaskState = false;
                    // While a package read is in progress the entry stays in the list with
                    // TaskState false; the read's callback clears openingFilePath, sees the
                    // cleared TaskState and calls StopLoad again, and this branch then removes the
                    // entry and deletes its scenes.
                    if (string.IsNullOrEmpty(openingFilePath))
                    {
                        RemoveOpenFileInfo(openFileInfo);
                        // Deletes the scenes the package read produced; an exception is logged and
                        // ends the loop, leaving later scenes in the list undeleted.
                        if(openFileInfo.LoadScenes != null && openFileInfo.LoadScenes.Count > 0)
                        {
                            try
                            {
                                for(int index = 0;index < openFileInfo.LoadScenes.Count;index++)
                                {
                                    SceneManager.Instance.DeleteScene(openFileInfo.LoadScenes[index]);
                                }
                            }
                            catch(Exception er)
                            {
                                LogHelper.LogError(er);
                            }
                        }
                    }
                }
                // Whether or not an entry was cancelled, the next live entry is started once no
                // package read is in progress.
                if (string.IsNullOrEmpty(openingFilePath))
                {
                    OpenFileInfo nextOpenFileInfo = GetNextOpenFileInfo();
                    // An entry that already holds scenes is still building, so it is not started again.
                    if (nextOpenFileInfo != null && (nextOpenFileInfo.LoadScenes == null || nextOpenFileInfo.LoadScenes.Count == 0))
                    {
                        Task.CreateTask(DoLoad(nextOpenFileInfo), true);
                    }
                }
            }
        }
        /// <summary>
        /// 执行加载
        /// </summary>
        /// <param name="openFileInfo"></param>
        /// <returns></returns>
        IEnumerator DoLoad(OpenFileInfo openFileInfo)
        {
            // Yields once before any work, so the load begins on a later step of the iterator
            // rather than inside the code that scheduled it.
            yield return null;
            try
            {
                // An entry cancelled between queueing and this point skips the read and goes to
                // the StopLoad call below.
                if (openFileInfo.TaskState)
                {
                    // These timers are fields, so each DoLoad overwrites them;
                    // InvokeFileOpenCompeleted logs durations from them. Resetting
                    // openFileSceneLoadTime to 0 makes it skip the scene-build log line when no
                    // file scene gets built.
                    openFileTotalTime = Time.realtimeSinceStartup;
                    openFileSceneLoadTime = 0;
                    LogHelper.Log(string.Format("3DPAdapter DoLoad start {0}", openFileInfo.FilePath),
                        LogHelper.LogType.WriteAndPost);
                    float timeSpan = Time.realtimeSinceStartup;
                    float fileLoadTimeSpan = Time.realtimeSinceStartup;
                    // Set before the read starts; while it holds a path, no other DoLoad is
                    // started.
                    openingFilePath = openFileInfo.FilePath;
                    // The read reports back through two callbacks: the first with a success flag
                    // and the scenes it produced, the second with progress values.
                    SceneManager.Instance.LoadPackageFromLocalFile(openFileInfo.FilePath, (bSuccess, loadScenes) =>
                    {
                        openingFilePath = string.Empty;
                        if (loadScenes != null && loadScenes.Count > 0)
                        {
                            // Recorded on the entry so that StopLoad can delete these scenes if
                            // the open is cancelled later.
                            openFileInfo.LoadScenes.AddRange(loadScenes);
                        }
                        LogHelper.Log(GetType().Assembly.FullName, this.GetType().Name, "DoLoad", "文件加载完成", Time.realtimeSinceStartup - fileLoadTimeSpan);
                        if (openFileInfo.TaskState)
                        {
                            // Starts true and is cleared only when LoadFileScene takes over; every
                            // other outcome below, including failure, finishes the open here with
                            // Result false and no FileInstance.
                            bool hasInvokeFileOpenCompeleted = true;
                            FileOpenCompeletedEventArgs fileOpenArg = new FileOpenCompeletedEventArgs();
                            fileOpenArg.FileInstance = null;
                            fileOpenArg.FilePath = openFileInfo.FilePath;
                            fileOpenArg.Result = false;
                            if (bSuccess)
                            {
                                if (loadScenes != null && loadScenes.Count > 0)
                                {
                                    Scene fileScene = null;
                                    Dictionary<int, Scene> dicPageScenes = new Dictionary<int, Scene>();
                                    List<Scene> listOtherSceneRes = new List<Scene>();
                                    // Sorts scenes by their root Type info: a PPTFile scene
                                    // becomes the file scene (a later one replaces an earlier
                                    // one), PPTPage scenes are keyed by parsed PageNum, and
                                    // anything else is a resource scene. A page whose PageNum is
                                    // not an integer is dropped, and two pages with the same
                                    // number keep the later one. Example: pages tagged 1, 2, 2 and
                                    // x give keys {1, 2}.
                                    for (int index = 0; index < loadScenes.Count; index++)
                                    {
                                        var loadScene = loadScenes[index];
                                        if (loadScene != null)
                                        {
                                            string type = loadScene.Root.GetInfo("Type");
                                            if (type == "PPTFile")
                                            {
                                                fileScene = loadScene;
                                            }
                                            else if (type == "PPTPage")
                                            {
                                                string pageNum = loadScene.Root.GetInfo("PageNum");
                                                int iPageNum = -1;
                                                if (int.TryParse(pageNum, out iPageNum))
                                                {
                                                    dicPageScenes[iPageNum] = loadScene;
                                                }
                                            }
                                            else
                                            {
                                                listOtherSceneRes.Add(loadScene);
                                            }
                                        }
                                    }
                                    if (fileScene != null)
                                    {
                                        hasInvokeFileOpenCompeleted = false;
                                        // LoadFileScene builds the file scene and then its pages,
                                        // and raises FileOpenCompeleted itself.
                                        Task.CreateTask(LoadFileScene(openFileInfo, fileScene, dicPageScenes), true);
                                    }
                                    else
                                    {
                                        // Without a file scene the open still finishes below with
                                        // Result false, after the resource scenes are handled.
                                        LogHelper.LogError(string.Format("Load file fail not find file scene"));
                                    }
                                    // Resource scenes are scanned, not kept: each SOUND node
                                    // raises StartLoadSceneHandler, then the whole resource scene
                                    // is deleted. This runs whether or not a file scene was found.
                                    for (int index = 0; index < listOtherSceneRes.Count;index++)
                                    {
                                        Scene resScene = listOtherSceneRes[index];
                                        if(resScene != null)
                                        {
                                            if(resScene.Root.SceneNodes != null && resScene.Root.SceneNodes.Count > 0)
                                            {
                                                for(int nodeIndex = 0;nodeIndex < resScene.Root.SceneNodes.Count;nodeIndex++)
                                                {
                                                    var sceneNodeDescriptor = resScene.Root.SceneNodes[nodeIndex];
                                                    if(sceneNodeDescriptor != null&&sceneNodeDescriptor.Type == SceneNodeType.SOUND)
                                                    {
                                                        StartLoadSceneEventArgs args = new StartLoadSceneEventArgs();
                                                        args.ResID = resScene.ResID;
                                                        args.SceneID = resScene.SceneID;
                                                        args.BuildParam = sceneNodeDescriptor.BuildParam;
                                                        weakStartLoadSceneEvt.Raise(this, args);
                                                    }
                                                }
                                            }
                                            // Deleted right after the events, so listeners receive
                                            // only the ids and build parameter; the scene itself
                                            // is gone once the raises return.
                                            SceneManager.Instance.DeleteScene(resScene);
                                        }
                                    }
                                }
                                else
                                {
                                    LogHelper.LogError(string.Format("Load file fail file not contain scenes"));
                                }
                            }
                            else
                            {
                                LogHelper.LogError(string.Format("Load file fail 3dp load unsuccess"));
                            }
                            if(hasInvokeFileOpenCompeleted)
                            { 
                                InvokeFileOpenCompeleted(fileOpenArg);
                            }
                        }
                        else
                        {
                            // Cancelled during the read: openingFilePath is already empty, so
                            // StopLoad removes the entry, deletes the scenes just recorded and
                            // starts the next queued file. No FileOpenCompeleted is raised for
                            // this open.
                            StopLoad(openFileInfo);
                        }
                    }, (progress) =>
                    {
                        // Logs the time since the previous report, then resets timeSpan so each
                        // line shows the gap between two progress reports.
                        LogHelper.Log(GetType().Assembly.FullName, this.GetType().Name, "DoLoad", string.Format("文件加载进度 {0}", progress), Time.realtimeSinceStartup - timeSpan);
                        timeSpan = Time.realtimeSinceStartup;
                        // A cancelled open stops forwarding progress even though the read keeps
                        // reporting.
                        if (openFileInfo.TaskState)
                        {
                            FileOpenProgeressEventArgs openProgress = new FileOpenProgeressEventArgs();
                            openProgress.FilePath = openFileInfo.FilePath;
                            openProgress.Progress = progress;
                            weakFileOpenProgressChanged.Raise(this, openProgress);
                        }
                    },
                    false);
                    // Ends the iterator once the read is started; the rest of the open runs inside
                    // the callbacks above.
                    yield break;
                }
                // Reached only when the entry was cancelled before its read began; StopLoad
                // removes it and starts the next queued file.
                LogHelper.Log(string.Format("3DPAdapter doload openfileinfo taskstate is stop {0}", openFileInfo.FilePath),
                    LogHelper.LogType.WriteAndPost);
                StopLoad(openFileInfo);
            }
            catch (Exception er)
            {
                // Any exception while starting the read ends the open with only FilePath set;
                // InvokeFileOpenCompeleted also clears openingFilePath, removes the entry and
                // starts the next file.
                LogHelper.LogError(er);
                FileOpenCompeletedEventArgs fileOpenArg = new FileOpenCompeletedEventArgs();
                fileOpenArg.FilePath = openFileInfo.FilePath;
                InvokeFileOpenCompeleted(fileOpenArg);
            }
        }
        /// <summary>
        /// Start times of the current open's total time and scene-build phase, read only by
        /// InvokeFileOpenCompeleted for its log lines.
        /// </summary>
        float openFileTotalTime = 0;
        float openFileSceneLoadTime = 0;
        /// <summary>
        /// 加载文件场景
        /// </summary>
        /// <param name="fileScene"></param>
        /// <param name="dicPageScenes"></param>
        /// <returns></returns>
        IEnumerator LoadFileScene(OpenFileInfo openFileInfo, Scene fileScene, Dictionary<int, Scene> dicPageScenes)
        {
            // Yields once so the file scene build begins on a later iterator step, not inside the
            // package callback that scheduled it.
            yield return null;

            // Marks the start of the scene-build phase; a non-zero value is what makes
            // InvokeFileOpenCompeleted log this phase.
            openFileSceneLoadTime = Time.realtimeSinceStartup;

            // fileOpenArg starts with Result false so the outer catch and the failure path can
            // report it as it is; the handler below fills in FileInstance and Result on success.
            BaseInstance fileInstance = null;
            FileOpenCompeletedEventArgs fileOpenArg = new FileOpenCompeletedEventArgs();
            fileOpenArg.FileInstance = fileInstance;
            fileOpenArg.FilePath = openFileInfo.FilePath;
            fileOpenArg.Result = false;

            try
            {
                float timeSpan = Time.realtimeSinceStartup;
                // The handler is attached before Mode is switched to LOAD at the end of the try
                // block, so it is in place whenever the build reports back, even if that happens
                // during the assignment.
                fileScene.LoadSceneFinishedEvent += (sceneFile, isSuccess) =>
                {
                    // Stays true unless page loading takes over, so a file with no pages, a failed
                    // build or an exception finishes the open from this handler.
                    bool hasInvokeFileOpenCompeleted = true;
                    try
                    {
                        LogHelper.Log(GetType().Assembly.FullName, this.GetType().Name, "LoadFileScene", "文件加载完成", Time.realtimeSinceStartup - timeSpan);
                        FileLoadCompeletedEventArgs fileLoadArg = new FileLoadCompeletedEventArgs();
                        fileLoadArg.Result = isSuccess;
                        fileLoadArg.FilePath = openFileInfo.FilePath;
                        if (isSuccess)
                        {
                            //获得文件实例
                            string id = sceneFile.Root.GetInfo("Id");
                            // The file scene's Id info names the scene node whose GameObject
                            // carries the SceneNodeDataComponent holding the document-level
                            // instance.
                            GameObject fileSceneNodeGameObject = sceneFile.Root.GetSceneNode(id).RealObject;
                            if (fileSceneNodeGameObject != null)
                            {
                                var fileData = fileSceneNodeGameObject.GetComponent<CalsaVo.SceneNodeDataComponent>();
                                if (fileData != null && fileData.Instance != null)
                                {
                                    fileInstance = fileData.Instance;
                                    fileOpenArg.FileInstance = fileData.Instance;
                                    fileLoadArg.FileInstance = fileData.Instance;
                                    // Records the instance-to-scene link that Save, DeleteFile and
                                    // AddPage later look up by instance.
                                    ND3DPSceneManager.Instance.AddInstanceScene(fileData.Instance, sceneFile);
                                }
                            }
                            //触发加载前文件加载完成
                            weakFileLoadCompeleted.Raise(this, fileLoadArg);
                            // Result becomes true once the file scene builds, even when no
                            // component instance was found; FileInstance then stays null in both
                            // event args.
                            fileOpenArg.Result = true;
                            //文件是否有页面数据需要加载
                            if (dicPageScenes.Count > 0)
                            {
                                // LoadPageScene now owns the final FileOpenCompeleted; if the open
                                // was cancelled in the meantime, StopLoad deletes the package's
                                // scenes and no completion is raised.
                                hasInvokeFileOpenCompeleted = false;
                                if (openFileInfo.TaskState)
                                {
                                    // Page building starts at index 0, which looks up page number
                                    // 1.
                                    Task.CreateTask(LoadPageScene(fileInstance, fileSceneNodeGameObject, dicPageScenes, openFileInfo, fileOpenArg, 0), true);
                                }
                                else
                                {
                                    StopLoad(openFileInfo);
                                }
                            }
                        }
                        else
                        {
                            LogHelper.LogError(string.Format("LoadFileScene file Build fail"));
                            // A failed build still raises FileLoadCompeleted with Result false;
                            // the open then finishes with Result false.
                            weakFileLoadCompeleted.Raise(this, fileLoadArg);
                            fileOpenArg.FileInstance = fileLoadArg.FileInstance;
                        }
                    }
                    catch (Exception er)
                    {
                        LogHelper.LogError(er);
                    }
                    if (hasInvokeFileOpenCompeleted)
                    {
                        InvokeFileOpenCompeleted(fileOpenArg);
                    }
                };
                // Switching the scene's Mode to LOAD is the last step here; the rest of this open
                // runs in the handler above once the scene reports it has finished.
                fileScene.Mode = LoadMode.LOAD;
            }
            catch (Exception er)
            {
                // An exception before the handler is attached finishes the open with Result false
                // so the queue keeps moving.
                LogHelper.LogError(er);
                //触发打开完成
                InvokeFileOpenCompeleted(fileOpenArg);
            }
        }

        /// <summary>
        /// 加载页面场景
        /// </summary>
        /// <param name="fileInstance"></param>
        /// <param name="fileSceneNodeGameObject"></param>
        /// <param name="dicPageScenes"></param>
        IEnumerator LoadPageScene(BaseInstance fileInstance, GameObject fileSceneNodeGameObject, Dictionary<int, Scene> dicPageScenes, OpenFileInfo openFileInfo, FileOpenCompeletedEventArgs fileOpenArg, int loadPageIndex)
        {
            // Yields once so each page starts on a later iterator step than the handler that
            // scheduled it.
            yield return null;
            // Stays true when the page number is missing or its scene is null, so that page is
            // skipped and the chain moves on below; it is cleared once a page build is requested,
            // leaving the next step to that build's handler.
            bool hasInvokeFileOpenCompeleted = true;
            // loadPageIndex is 0-based while the keys are PageNum values, so index 0 looks up page
            // 1. Example: keys {1, 3} give indexes 0, 1 and 2; index 1 finds no page 2 and passes
            // straight on to index 2.
            if (dicPageScenes.ContainsKey(loadPageIndex + 1))
            {
                Scene pageScene = dicPageScenes[loadPageIndex + 1];
                if (pageScene != null)
                {
                    hasInvokeFileOpenCompeleted = false;
                    //页面加载开始前通知
                    PageLoadStartEventArgs pageLoadStartArg = new PageLoadStartEventArgs();
                    pageLoadStartArg.FileInstance = fileInstance;
                    pageLoadStartArg.PageIndex = loadPageIndex;
                    // PageCount is the number of page scenes found, which is lower than the
                    // highest page number when the numbers have gaps.
                    pageLoadStartArg.PageCount = dicPageScenes.Count;
                    weakPageLoadStart.Raise(this, pageLoadStartArg);
                    //加载页面实例
                    PageLoadCompeletedEventArgs pageLoadArg = new PageLoadCompeletedEventArgs();
                    pageLoadArg.FileInstance = fileInstance;
                    pageLoadArg.PageIndex = loadPageIndex;
                    float timeSpan = Time.realtimeSinceStartup;
                    pageScene.LoadSceneFinishedEvent += (scenePage, pageresult) =>
                    {
                        LogHelper.Log(GetType().Assembly.FullName, this.GetType().Name, "LoadPageScene", string.Format("页面加载完成{0}", loadPageIndex), Time.realtimeSinceStartup - timeSpan);
                        try
                        {
                            BaseInstance pageInstance = null;
                            List<BaseInstance> listItem = new List<BaseInstance>();
                            // A page that builds is parented under the file's GameObject with its
                            // local transform values kept, then its instance and the instances on
                            // its direct children are collected.
                            if (pageresult)
                            {
                                //将页面挂到文件对象上
                                pageScene.Root.RealObject.transform.SetParent(fileSceneNodeGameObject.transform, false);
                                //取得页面实例
                                string id = scenePage.Root.GetInfo("Id");
                                // As with the file scene, the Id info names the node whose
                                // component carries the page instance.
                                GameObject pageSceneNodeGameObject = scenePage.Root.GetSceneNode(id).RealObject;
                                if (pageSceneNodeGameObject != null)
                                {
                                    var pageData = pageSceneNodeGameObject.GetComponent<CalsaVo.SceneNodeDataComponent>();
                                    if (pageData != null && pageData.Instance != null)
                                    {
                                        pageInstance = pageData.Instance;
                                        //建立关系
                                        ND3DPSceneManager.Instance.AddInstanceScene(pageInstance, scenePage);
                                        //取得页面元素实例列表
                                        for (int childIndex = 0; childIndex < pageSceneNodeGameObject.transform.childCount; childIndex++)
                                        {
                                            var child = pageSceneNodeGameObject.transform.GetChild(childIndex);
                                            var childData = child.gameObject.GetComponent<CalsaVo.SceneNodeDataComponent>();
                                            if (childData != null && childData.Instance != null)
                                            {
                                                // Each child that has an instance gets its local
                                                // scale reset to 1 before being reported as an item;
                                                // children without a component or instance are
                                                // skipped and keep their scale.
                                                child.localScale = Vector3.one;
                                                listItem.Add(childData.Instance);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                LogHelper.LogError(string.Format("page Build fail error"));
                            }
                            // Set for failed builds too, so listeners always get one
                            // PageLoadCompeleted per requested page.
                            pageLoadArg.PageInstance = pageInstance;
                            pageLoadArg.Result = pageresult;
                            //触发页面加载完成
                            weakPageLoadCompeleted.Raise(this, pageLoadArg);
                            // Items are reported in child order, only when the page has an
                            // instance and at least one item.
                            if (pageInstance != null && listItem.Count > 0)
                            {
                                ItemLoadCompeletedEventArgs itemArgs = new ItemLoadCompeletedEventArgs();
                                itemArgs.FileInstance = fileInstance;
                                itemArgs.PageInstance = pageInstance;
                                itemArgs.Items.AddRange(listItem);
                                //触发元素加载完成
                                weakItemLoadCompeleted.Raise(this, itemArgs);
                            }
                        }
                        catch (Exception er)
                        {
                            LogHelper.LogError(er);
                        }
                        //加载所有页面完成
                        if (pageLoadArg.PageIndex >= GetLastPageIndex(dicPageScenes))
                        {
                            // Completion depends on position, not on how many pages succeeded: the
                            // handler for the highest-numbered page finishes the open, and failed
                            // or throwing pages before it do not stop the chain.
                            InvokeFileOpenCompeleted(fileOpenArg);
                        }
                        else
                        {
                            //加载下层页面场景
                            if (openFileInfo.TaskState)
                            {
                                // The next page's build is requested only after this page's
                                // handler runs, so pages are built one at a time in page-number
                                // order.
                                Task.CreateTask(LoadPageScene(fileInstance, fileSceneNodeGameObject, dicPageScenes, openFileInfo, fileOpenArg, loadPageIndex + 1), true);
                            }
                            else
                            {
                                // Cancellation between pages stops the chain; StopLoad deletes the
                                // package's scenes, including pages already built, and no
                                // FileOpenCompeleted is raised.
                                StopLoad(openFileInfo);
                            }
                        }
                    };
                    pageScene.Mode = LoadMode.LOAD;
                }
            }
            // Also reached right after a page build is requested, but the flag is false then and
            // this block does nothing; it only advances the chain past a page number with no
            // usable scene.
            if (hasInvokeFileOpenCompeleted)
            {
                //加载所有页面完成
                if (loadPageIndex >= GetLastPageIndex(dicPageScenes))
                {
                    // Example: keys {1, 2, 5} give a last index of 4; indexes 2 and 3 find no
                    // pages 3 and 4 and pass through here to index 4, whose handler completes the
                    // open.
                    InvokeFileOpenCompeleted(fileOpenArg);
                }
                else
                {
                    //加载下层页面场景
                    if (openFileInfo.TaskState)
                    {
                        Task.CreateTask(LoadPageScene(fileInstance, fileSceneNodeGameObject, dicPageScenes, openFileInfo, fileOpenArg, loadPageIndex + 1), true);
                    }
                    else
                    {
                        StopLoad(openFileInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the 0-based index of the highest page number.
        /// </summary>
        private static int GetLastPageIndex(Dictionary<int, Scene> dicPageScenes)
        {
            // Starting from 0 means an empty dictionary, or one whose keys are all zero or
            // negative, yields -1, so any page index counts as the last. Example: keys {2, 7} give
            // 6.
            int lastPageNum = 0;
            foreach (int pageNum in dicPageScenes.Keys)
            {
                lastPageNum = Math.Max(lastPageNum, pageNum);
            }
            return lastPageNum - 1;
        }

        /// <summary>
        /// 触发文件打开完成
        /// </summary>
        /// <param name="fileOpenArg"></param>
        void InvokeFileOpenCompeleted(FileOpenCompeletedEventArgs fileOpenArg)
        {
            // Every open reported as finished passes through here; clearing the flag first lets
            // the start-next step below begin another DoLoad.
            openingFilePath = string.Empty;
            // Zero unless LoadFileScene ran for this open, so opens that failed before the file
            // scene skip this log line.
            if(openFileSceneLoadTime > 0)
            {
                LogHelper.Log(string.Format("open file scenes load time span{0}", Time.realtimeSinceStartup - openFileSceneLoadTime), LogHelper.LogType.WriteAndPost);
            }
            LogHelper.Log(string.Format("open file {0} time span{1}", fileOpenArg.FilePath, Time.realtimeSinceStartup - openFileTotalTime), LogHelper.LogType.WriteAndPost);

            // Listeners are notified before the entry is removed, so a handler that calls Load for
            // the same path still finds it queued and that call only logs.
            weakFileOpenCompeleted.Raise(this, fileOpenArg);

            LogHelper.Log(string.Format("3DPAdapter DoLoad compelete {0}", fileOpenArg.FilePath),
                LogHelper.LogType.WriteAndPost);

            // Removal is by the path carried in the args, matching how entries are added.
            RemoveOpenFileInfo(fileOpenArg.FilePath);
            // Starts the first entry whose TaskState is still true; cancelled entries that were
            // never removed are skipped and left in the list.
            if(GetOpenFileInfoCount() > 0)
            {
                OpenFileInfo openFileInfo = GetNextOpenFileInfo();
                if(openFileInfo != null && string.IsNullOrEmpty(openingFilePath))
                {
                    Task.CreateTask(DoLoad(openFileInfo), true);
                }
            }
        }

        /// <summary>
        /// Counts every entry, including cancelled ones still in the list, under the same lock as
        /// the other list methods.
        /// </summary>
        int GetOpenFileInfoCount()
        {
            int count = 0;
            lock(listOpenFiles)
            {
                count = listOpenFiles.Count;
            }
            return count;
        }
        /// <summary>
        /// Returns the earliest-added entry with TaskState true, or null; null and cancelled
        /// entries are skipped, not removed, so files open in the order they were requested.
        /// </summary>
        OpenFileInfo GetNextOpenFileInfo()
        {
            OpenFileInfo openFileInfo = null;
            lock (listOpenFiles)
            {
                if (listOpenFiles.Count > 0)
                {
                    for (int index = 0; index < listOpenFiles.Count; index++)
                    {
                        if (listOpenFiles[index] != null && listOpenFiles[index].TaskState)
                        {
                            openFileInfo = listOpenFiles[index];
                            break;
                        }
                    }
                }
            }
            return openFileInfo;
        }
        /// <summary>
        /// Returns the first entry whose path is equal to filePath, or null for an empty path or no
        /// match.
        /// </summary>
        OpenFileInfo GetOpenFileInfo(string filePath)
        {
            OpenFileInfo openFileInfo = null;
            if(!string.IsNullOrEmpty(filePath))
            {
                lock(listOpenFiles)
                {
                    for(int index = 0;index < listOpenFiles.Count;index++)
                    {
                        if(listOpenFiles[index].FilePath == filePath)
                        {
                            openFileInfo = listOpenFiles[index];
                            break;
                        }
                    }
                }
            }
            return openFileInfo;
        }
        /// <summary>
        /// Returns true only when a new entry is appended. The duplicate scan and the append share
        /// one lock, so two callers cannot both add the same path; paths compare with ordinal
        /// string equality, so a differently cased or differently written path is a separate entry.
        /// </summary>
        bool AddOpenFileInfo(string filePath)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(filePath))
            {
                lock (listOpenFiles)
                {
                    bool contain = false;
                    for (int index = 0; index < listOpenFiles.Count; index++)
                    {
                        if (listOpenFiles[index].FilePath == filePath)
                        {
                            contain = true;
                            break;
                        }
                    }
                    if(contain == false)
                    {
                        OpenFileInfo openFileInfo = new OpenFileInfo();
                        openFileInfo.FilePath = filePath;
                        listOpenFiles.Add(openFileInfo);
                        result = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Removes the first entry with that path; a path not in the list is ignored.
        /// </summary>
        void RemoveOpenFileInfo(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                lock(listOpenFiles)
                {
                    OpenFileInfo openFileInfo = null;
                    for(int index = 0;index < listOpenFiles.Count;index++)
                    {
                        if(listOpenFiles[index].FilePath == filePath)
                        {
                            openFileInfo = listOpenFiles[index];
                            break;
                        }
                    }
                    if(openFileInfo != null)
                    {
                        listOpenFiles.Remove(openFileInfo);
                    }
                }
            }
        }
        /// <summary>
        /// Removes by reference, so only this exact entry object is taken out; StopLoad uses it
        /// after finding the entry.
        /// </summary>
        void RemoveOpenFileInfo(OpenFileInfo openFileInfo)
        {
            if(openFileInfo != null)
            {
                lock(listOpenFiles)
                {
                    if(listOpenFiles.Contains(openFileInfo))
                    {
                        listOpenFiles.Remove(openFileInfo);
                    }
                }
            }
        }
        #endregion

        #region 保存文件
        /// <summary>
        /// 保存
        /// </summary>
        public void Save(BaseInstance fileInstance, List<BaseInstance> listPageInstances, string sceneId, string filePath, object tag = null)
        {
            // Starts true so that an empty path, a file instance with no registered scene, or an
            // exception when starting the save still raises FileSaveCompeleted with Result false.
            bool hasInvokeFileSaveCompeleted = true;
            if (!string.IsNullOrEmpty(filePath))
            {
                List<Scene> listScenes = new List<Scene>();
                // The file instance must have a registered scene; without one, the resource scene
                // and pages are not looked up and the save fails.
                Scene fileScene = ND3DPSceneManager.Instance.GetInstanceScene(fileInstance);
                if (fileScene != null)
                {
                    listScenes.Add(fileScene);
                    // sceneId names an extra scene saved alongside, looked up in SceneManager
                    // rather than the instance map; an unknown id is skipped.
                    if(!string.IsNullOrEmpty(sceneId))
                    {
                        Scene resScene = SceneManager.Instance.GetScene(sceneId);
                        if (resScene != null)
                        {
                            listScenes.Add(resScene);
                        }
                    }

                    if (listPageInstances != null && listPageInstances.Count > 0)
                    {
                        for (int index = 0; index < listPageInstances.Count; index++)
                        {
                            Scene pageScene = ND3DPSceneManager.Instance.GetInstanceScene(listPageInstances[index]);
                            if (pageScene != null)
                            {
                                listScenes.Add(pageScene);
                                // PageNum is rewritten to the page's 1-based position in
                                // listPageInstances, the same info name DoLoad parses to order
                                // pages on reload. Pages with no registered scene are skipped but
                                // still use up a number: if the second of three instances has
                                // none, the saved pages are numbered 1 and 3.
                                pageScene.SetInfo("PageNum", (index + 1).ToString());
                            }
                        }
                    }
                }
                if (listScenes.Count > 0)
                {
                    try
                    {
                        // Cleared before the call so the fallback failure event below is not
                        // raised; from here the save callbacks report the result.
                        hasInvokeFileSaveCompeleted = false;
                        float timeSpan = Time.realtimeSinceStartup;
                        float saveTotalTime = Time.realtimeSinceStartup;
                        // Lets the completion callback act once and drops progress reports that
                        // arrive after completion.
                        bool hasInvokeSaveCompeleted = false;
                        LogHelper.Log(string.Format("3DP save file start {0}", filePath),
                            LogHelper.LogType.WriteAndPost);
                        // The scene list starts with the file scene, then the optional resource
                        // scene, then pages in list order.
                        SceneManager.Instance.SavePackageToLocalFile(filePath, listScenes, (isSuccess) =>
                        {
                            if (!hasInvokeSaveCompeleted)
                            {
                                LogHelper.Log(GetType().Assembly.FullName, this.GetType().Name, "Save", "文件保存完成", Time.realtimeSinceStartup - saveTotalTime);
                                FileSaveCompeletedEventArgs savefileArgs = new FileSaveCompeletedEventArgs();
                                savefileArgs.FilePath = filePath;
                                savefileArgs.FileInstance = fileInstance;
                                savefileArgs.Result = isSuccess;
                                savefileArgs.Tag = tag;
                                weakFileSaveCompeleted.Raise(this, savefileArgs);
                                hasInvokeSaveCompeleted = true;
                            }
                        },
                        (progress) =>
                        {
                            if (!hasInvokeSaveCompeleted)
                            {
                                LogHelper.Log(GetType().Assembly.FullName, this.GetType().Name, "Save", string.Format("文件进度反馈 {0}", progress), Time.realtimeSinceStartup - timeSpan);
                                // Resetting timeSpan makes each progress log show the gap since
                                // the previous report.
                                timeSpan = Time.realtimeSinceStartup;
                                FileSaveProgressEventArgs fileProgress = new FileSaveProgressEventArgs();
                                fileProgress.FilePath = filePath;
                                fileProgress.FileInstance = fileInstance;
                                fileProgress.Tag = tag;
                                fileProgress.Progress = progress;
                                weakFileSaveProgress.Raise(this, fileProgress);
                            }
                        });
                    }
                    catch (Exception er)
                    {
                        // An exception when starting the save falls back to the failure event
                        // below.
                        hasInvokeFileSaveCompeleted = true;
                        LogHelper.LogError(er);
                    }
                }
                else
                {
                    LogHelper.LogError(string.Format("3DPAdapter save file scenes count is 0"));
                }
            }
            if(hasInvokeFileSaveCompeleted)
            {
                FileSaveCompeletedEventArgs savefileArgs = new FileSaveCompeletedEventArgs();
                savefileArgs.FilePath = filePath;
                savefileArgs.FileInstance = fileInstance;
                savefileArgs.Result = false;
                savefileArgs.Tag = tag;
                weakFileSaveCompeleted.Raise(this, savefileArgs);
            }
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileInstance"></param>
        public void DeleteFile(BaseInstance fileInstance)
        {
            // Unregisters the instance before deleting its scene; an instance with no registered
            // scene is ignored. Only the file's own map entry is removed here; pages keep their
            // own entries and are removed through DeletePage.
            Scene scene = ND3DPSceneManager.Instance.GetInstanceScene(fileInstance);
            if (scene != null)
            {
                ND3DPSceneManager.Instance.RemoveInstanceScene(fileInstance);
                SceneManager.Instance.DeleteScene(scene);
            }
        }
        /// <summary>
        /// 删除页
        /// </summary>
        /// <param name="pageInstance"></param>
        public void DeletePage(BaseInstance pageInstance)
        {
            // Same as DeleteFile, for a page instance's registered scene.
            Scene scene = ND3DPSceneManager.Instance.GetInstanceScene(pageInstance);
            if (scene != null)
            {
                ND3DPSceneManager.Instance.RemoveInstanceScene(pageInstance);
                SceneManager.Instance.DeleteScene(scene);
            }
        }
        /// <summary>
        /// 删除元素
        /// </summary>
        /// <param name="pageInstance"></param>
        /// <param name="itemInstance"></param>
        public void DeleteItem(BaseInstance pageInstance, BaseInstance itemInstance)
        {
            // Items have no map entry of their own, so the page's scene is used; the node removed
            // is identified by the GameObject one level above the item's Root transform.
            Scene scene = ND3DPSceneManager.Instance.GetInstanceScene(pageInstance);
            if (scene != null)
            {
                scene.DeleteSceneNode(itemInstance.Root.transform.parent.gameObject);
            }
        }
        #endregion
        #region 添加
        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="fileInstance"></param>
        public void AddFile(BaseInstance fileInstance, InstanceCreateCallBack callBack)
        {
            // Does nothing, and does not call callBack, when fileInstance is null or already has a
            // scene; callBack is also skipped when CreateScene returns null.
            if (fileInstance != null && !ND3DPSceneManager.Instance.ContainInstanceScene(fileInstance))
            {
                Scene scene = SceneManager.Instance.CreateScene(false);
                if (scene != null)
                {
                    float timeSpan = Time.realtimeSinceStartup;
                    // PPTFile is the Type value DoLoad uses to recognise the file scene when a
                    // saved package is opened again.
                    scene.SetInfo("Type", "PPTFile");
                    ND3DPSceneManager.Instance.AddInstanceScene(fileInstance, scene);
                    SceneNodeDescriptor sceneNode = scene.CreateSceneNode("PPTFile", SceneNodeType.NONE, null, null, null, fileInstance);
                    LogHelper.Log(GetType().Assembly.FullName, GetType().Name, "CreateSceneNode", "文件场景节点创建完成", Time.realtimeSinceStartup - timeSpan);
                    timeSpan = Time.realtimeSinceStartup;
                    GameObject gameObject = null;
                    string guid = string.Empty;
                    if (sceneNode != null && sceneNode.RealObject != null)
                    {
                        // Id records the node's Guid; LoadFileScene reads it back to find the node
                        // holding the file instance.
                        scene.SetInfo("Id", sceneNode.Guid);
                        gameObject = sceneNode.RealObject;
                        gameObject.name = "File" + sceneNode.Guid;
                        guid = sceneNode.Guid;
                    }
                    else
                    {
                        LogHelper.LogError(string.Format("SceneNodeError type PPTFile"));
                    }
                    // Called even when node creation failed, with a null GameObject and an empty
                    // guid.
                    if (callBack != null)
                    {
                        callBack.Invoke(gameObject, guid);
                    }

                }
            }
        }
        /// <summary>
        /// 添加页
        /// </summary>
        /// <param name="pageInstance"></param>
        public void AddPage(BaseInstance fileInstance, BaseInstance pageInstance, InstanceCreateCallBack callBack)
        {
            // Does nothing when either instance is null or the page already has a scene.
            if (fileInstance != null && pageInstance != null && !ND3DPSceneManager.Instance.ContainInstanceScene(pageInstance))
            {
                Scene scene = SceneManager.Instance.CreateScene(false);
                if (scene != null)
                {
                    float timeSpan = Time.realtimeSinceStartup;
                    // PPTPage is the Type value DoLoad uses to collect page scenes.
                    scene.SetInfo("Type", "PPTPage");
                    ND3DPSceneManager.Instance.AddInstanceScene(pageInstance, scene);
                    //挂上父亲节点
                    var fileScene = ND3DPSceneManager.Instance.GetInstanceScene(fileInstance);
                    // The page root is parented under the file scene's first scene node with local
                    // transform values kept, before the page's own node is created; if any part of
                    // that chain is missing the page stays unparented.
                    if (fileScene != null && fileScene.Root != null && fileScene.Root.SceneNodes != null && fileScene.Root.SceneNodes.Count > 0
                        && scene.Root != null && scene.Root.RealObject != null)
                    {
                        scene.Root.RealObject.transform.SetParent(fileScene.Root.SceneNodes[0].RealObject.transform, false);
                    }
                    SceneNodeDescriptor sceneNode = scene.CreateSceneNode("PPTPage", SceneNodeType.NONE, null, null, null, pageInstance);
                    LogHelper.Log(GetType().Assembly.FullName, GetType().Name, "CreateSceneNode", "页面场景节点创建完成", Time.realtimeSinceStartup - timeSpan);
                    timeSpan = Time.realtimeSinceStartup;
                    GameObject gameObject = null;
                    string guid = string.Empty;
                    if (sceneNode != null && sceneNode.RealObject != null)
                    {
                        // Id is what AddItem reads to find the page node that items are attached
                        // under.
                        scene.SetInfo("Id", sceneNode.Guid);
                        sceneNode.RealObject.name = "Page" + sceneNode.Guid;
                        gameObject = sceneNode.RealObject;
                        guid = sceneNode.Guid;
                    }
                    else
                    {
                        LogHelper.LogError(string.Format("SceneNodeError type PPTPage"));
                    }
                    // As in AddFile, a failed node creation still calls callBack with a null
                    // GameObject and an empty guid.
                    if (callBack != null)
                    {
                        callBack.Invoke(gameObject, guid);
                    }
                }
            }
        }
        /// <summary>
        /// 添加元素
        /// </summary>
        /// <param name="pageInstance"></param>
        /// <param name="itemInstance"></param>
        public void AddItem(BaseInstance pageInstance, BaseInstance itemInstance, InstanceCreateCallBack callBack)
        {
            if (pageInstance != null && itemInstance != null)
            {
                var scene = ND3DPSceneManager.Instance.GetInstanceScene(pageInstance);
                if (scene != null)
                {
                    bool addItem = true;
                    // The item is not added again, and callBack is not called, only when its data
                    // Id names a node in this page scene whose component has Data and holds this
                    // same instance object; a different instance with the same Id gets a new node.
                    if(itemInstance.Data != null && !string.IsNullOrEmpty(itemInstance.Data.Id))
                    {
                        var sceneNode = scene.Root.GetSceneNode(itemInstance.Data.Id);
                        if(sceneNode != null && sceneNode.RealObject != null)
                        {
                            var sceneNodeData = sceneNode.RealObject.GetComponent<CalsaVo.SceneNodeDataComponent>();
                            if(sceneNodeData != null && sceneNodeData.Data != null)
                            {
                                addItem = !object.ReferenceEquals(sceneNodeData.Instance, itemInstance);
                            }
                        }
                    }
                    if(addItem)
                    {
                        float timeSpan = Time.realtimeSinceStartup;
                        // The node and its GameObject are named after the item's runtime type
                        // name.
                        string typeName = itemInstance.GetType().Name;
                        SceneNodeDescriptor sceneNode = scene.CreateSceneNode(typeName, SceneNodeType.NONE, null, null, null, itemInstance);
                        LogHelper.Log(GetType().Assembly.FullName, this.GetType().Name, "CreateSceneNode", "元素场景节点创建完成", Time.realtimeSinceStartup - timeSpan);
                        timeSpan = Time.realtimeSinceStartup;
                        GameObject gameObject = null;
                        string guid = string.Empty;
                        if (sceneNode != null && sceneNode.RealObject != null)
                        {
                            sceneNode.RealObject.name = typeName;
                            gameObject = sceneNode.RealObject;
                            guid = sceneNode.Guid;
                            try
                            {
                                // Items are attached under the page node named by the page scene's
                                // Id info through SetHierarchy, then placed at the parent's origin
                                // with no rotation and unit scale.
                                var pageId = scene.Root.GetInfo("Id");
                                var pageSceneNode = scene.Root.GetSceneNode(pageId);
                                if (pageSceneNode != null && pageSceneNode.RealObject != null)
                                {
                                    scene.SetHierarchy(pageSceneNode.RealObject, sceneNode.RealObject);
                                    sceneNode.RealObject.transform.localPosition = Vector3.zero;
                                    sceneNode.RealObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                    sceneNode.RealObject.transform.localScale = Vector3.one;
                                }
                                else
                                {
                                    LogHelper.LogError(string.Format("pageSceneNode is null"));
                                }
                            }
                            catch (Exception er)
                            {
                                // A failure while attaching is logged and does not stop callBack
                                // from being called.
                                LogHelper.LogError(er);
                            }
                        }
                        else
                        {
                            LogHelper.LogError(string.Format("SceneNodeError type {0}", typeName));
                        }
                        // Called even when node creation failed, with a null GameObject and an
                        // empty guid.
                        if (callBack != null)
                        {
                            callBack.Invoke(gameObject, guid);
                        }
                    }
                }
            }
        }
        #endregion

        #region 资源

        /// <summary>
        /// 释放场景资源
        /// </summary>
        /// <param name="instance"></param>
        public void RemoveRes(BaseInstance instance)
        {
            if (instance != null && instance.Root != null)
            {
                // GetComponentInParent checks the Root object itself and then its ancestors, so
                // the list belongs to the nearest scene node at or above the instance's Root.
                var sceneNode = instance.Root.GetComponentInParent<CalsaVo.SceneNodeDataComponent>();
                if (sceneNode != null && sceneNode.DataResList != null)
                {
                    // Empties the list in place; the list object itself stays on the component.
                    sceneNode.DataResList.Clear();
                }
            }
        }

        /// <summary>
        /// 释放场景资源 
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="resId"></param>
        public void RemoveRes(BaseInstance instance, string resId)
        {
            if (instance != null && instance.Root != null && !string.IsNullOrEmpty(resId))
            {
                // Removes a single id if present; an unknown id, a missing component or a null
                // list does nothing.
                var sceneNode = instance.Root.GetComponentInParent<CalsaVo.SceneNodeDataComponent>();
                if (sceneNode != null && sceneNode.DataResList != null && sceneNode.DataResList.Contains(resId))
                {
                    sceneNode.DataResList.Remove(resId);
                }
            }
        }

        /// <summary>
        /// 添加资源ID
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="resId"></param>
        public void AddRes(BaseInstance instance, string resId)
        {
            if (instance != null && instance.Root != null && !string.IsNullOrEmpty(resId))
            {
                // Adds the id only when it is not already present, so repeated calls with the same
                // id leave a single entry.
                var sceneNode = instance.Root.GetComponentInParent<CalsaVo.SceneNodeDataComponent>();
                if (sceneNode != null && sceneNode.DataResList != null && !sceneNode.DataResList.Contains(resId))
                {
                    sceneNode.DataResList.Add(resId);
                }
            }
        }
        #endregion
    }
}
