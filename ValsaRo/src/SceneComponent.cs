/*
 * Connects the scene system to the editor. Init starts the image scene and attaches handlers to
 * PPTSceneController events. A task then runs a chain: copy the scene assets into the temp folder,
 * initialise the online resource list, initialise the scene controller, and finally set up scene
 * tracks in OnPPTSceneCreated. When a scene finishes loading, every page of the current file gets
 * its track and placement rebuilt, and all pages are snapshotted again. Release detaches the
 * handlers and releases the controllers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalroRo;
using SylaTec;
using ND3DPPTCommon;
using Newtonsoft.Json;
using System.IO;
using PriviZo.PPTPage;
using ImageBgComponent;
using PriviZo.PPTFile;
using PriviZo.PPTSceneModule;
using Tomato;

namespace ValsaRo
{
    /// <summary>
    /// 场景组件
    /// </summary>
    class SceneComponent : IComponent
    {

        public string ComponentName
        {
            get
            {
                return "场景";
            }
        }

        /// <summary>
        /// Handlers are attached before the task starts, so they are already in place when
        /// PPTSceneController.Initialize runs at the end of the chain.
        /// </summary>
        public void Init(string tempDirctory)
        {
            //初始化场景背景
            ImageScene.Instance.Initialize(IntPtr.Zero);
            //监听PPT场景控制器事件
            PPTSceneController.Instance.OnSceneInfoLoadComplete += ScenePreviewDataManager.Instance.OnSceneInfoLoadCompleteEvent;
            PPTSceneController.Instance.OnSceneLoadStart += ScenePreviewDataManager.Instance.OnSceneLoadStartEvent;
            PPTSceneController.Instance.OnSceneLoadCompleted += ScenePreviewDataManager.Instance.OnSceneLoadCompletedEvent;

            PPTSceneController.Instance.OnSceneLoadCompleted += OnPPTSceneLoadCompleted;
            //初始化PPT场景资源
            string sceneResourceFolder = "Config/Scenes";
            // For example, tempDirctory "/cache" gives "/cache/Config/Scenes"; the controller
            // later gets "/cache/Config" as its config folder and this as its scenes folder.
            string targetPath = Path.Combine(tempDirctory, sceneResourceFolder);
            //尝试将PPT场景资源拷贝到模型缓存文件夹
            Task.CreateTask(AnsycCopyAssetFile(sceneResourceFolder,targetPath,()=>
            {
                // Setting the event to null drops any handlers attached earlier before the
                // resource list is initialised.
                OnlineResListManager.Instance.LoginCompleteEvent = null;
                OnlineResListManager.Instance.Initialize(() =>
                {
                    PPTSceneController.Instance.Initialize(Path.Combine(tempDirctory, "Config"), targetPath, () =>
                    {
                        OnPPTSceneCreated(tempDirctory);
                    });
                });
            }), true);

        }

        /// <summary>
        /// Copies only when the target folder is missing or empty, after waiting one frame; the
        /// callback runs in both cases, so a non-empty folder is never refreshed.
        /// </summary>
        private IEnumerator AnsycCopyAssetFile(string dir,string targetPath,Action callback)
        {
            if (!Directory.Exists(targetPath) || Directory.GetFileSystemEntries(targetPath).Length == 0)
            {
                yield return null;
                AndroidSender.CopyAssetFile(dir, targetPath);
            }
            callback?.Invoke();
        }

        /// <summary>
        /// The removals match the additions in Init, so they detach this instance's handlers only
        /// if Release runs on the same instance that ran Init.
        /// </summary>
        public void Release()
        {
            ImageScene.Instance.Release();
            //取消监听PPT场景控制器事件
            PPTSceneController.Instance.OnSceneInfoLoadComplete -= ScenePreviewDataManager.Instance.OnSceneInfoLoadCompleteEvent;
            PPTSceneController.Instance.OnSceneLoadStart -= ScenePreviewDataManager.Instance.OnSceneLoadStartEvent;
            PPTSceneController.Instance.OnSceneLoadCompleted -= ScenePreviewDataManager.Instance.OnSceneLoadCompletedEvent;

            PPTSceneController.Instance.OnSceneLoadCompleted -= OnPPTSceneLoadCompleted;
            PPTSceneController.Instance.Release();
            ScenePreviewDataManager.Instance.Release();
            SceneTrackController.Instance.Clear();
        }

        /// <summary>
        /// Track setup starts from the controller's default scene folder. The -= before += keeps a
        /// single subscription if this runs more than once.
        /// </summary>
        private void OnPPTSceneCreated(string tempDirctory)
        {
            ScenePreviewDataManager.Instance.Init(tempDirctory);

            string sceneFolder = PPTSceneController.Instance.GetDefaultSceneDataFolder();
            string absoluteFolder = Path.Combine(PPTSceneController.Instance.ScenesPath, sceneFolder);
            SceneTrackController.Instance.Initialize(absoluteFolder, GetPPTRatio);
            SceneTrackController.Instance.OnPageTrackChanged -= OnPageTrackChanged;
            SceneTrackController.Instance.OnPageTrackChanged += OnPageTrackChanged;
        }

        /// <summary>
        /// Tracks are rebuilt only for a successful load with a folder name, but the page snapshots
        /// are refreshed in every case.
        /// </summary>
        private void OnPPTSceneLoadCompleted(string folder, bool isSuccess)
        {
            if (!string.IsNullOrEmpty(folder) & isSuccess)
            {
                string sceneFolder = Path.Combine(PPTSceneController.Instance.ScenesPath, folder);
                SceneTrackController.Instance.Clear();
                SceneTrackController.Instance.Initialize(sceneFolder, GetPPTRatio);

                // The page scale is reset to 1 before any page is placed.
                PageScaleController.Instance.SetPageScale(1);
                if (FileManager.Instance.CurrentFile != null)
                {
                    for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
                    {
                        PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                        if (page != null)
                        {
                            // Only the first page's backdrop image is hidden.
                            if (i == 0)
                            {
                                ImageScene.Instance.HidePageBackdropImage(page);
                            }

                            int index = FileManager.Instance.GetPageIndex(FileManager.Instance.CurrentFile, page);
                            // Gives each page a track from its index in the file and its
                            // PanoramaKey, then places the page root from that track.
                            SceneTrackController.Instance.SetPageSceneTrack(page, index, -1, -1, page.PanoramaKey);
                            SceneTrack track = SceneTrackController.Instance.GetSceneTrackByPage(page);
                            SceneTrackController.Instance.SetGObjByPPTPoint(page?.Root, track, i);
                        }
                    }

                    // The current page is placed again with the current page index, and the camera
                    // is moved to its track.
                    if (FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        SceneTrack track = SceneTrackController.Instance.GetSceneTrackByPage(FileManager.Instance.CurrentFile.CurrentPage);
                        SceneTrackController.Instance.SetGObjByPPTPoint(FileManager.Instance.CurrentFile.CurrentPage?.Root, track, FileManager.Instance.CurrentFile.CurrentPageIndex);

                        SceneTrackController.Instance.SetGObjByCamPoint(CameraManager.MainCamera.gameObject, track);
                    }
                }
            }
            RefreshPageSnapshot();
        }

        /// <summary>
        /// The track index is stored on the page and the root is repositioned. Its scale is then
        /// multiplied, not assigned, so it builds on whatever scale the root has after positioning.
        /// </summary>
        private void OnPageTrackChanged(object sender, SceneTrackChangedEvent e)
        {
            PageInstance page = e.Target;
            if (page != null)
            {
                page.TrackIndex = e.SceneTrackIndex;
                SceneTrack track = e.SceneTrack;
                SceneTrackController.Instance.SetGObjByPPTPoint(page?.Root, track, FileManager.Instance.CurrentFile.GetPageIndex(page));

                if (page.Root != null)
                {
                    page.Root.transform.localScale *= page.DisplayTemplatePageSizeValue;
                }
            }
        }

        /// <summary>
        /// Takes the world flag and version from SceneTrackManager at each call.
        /// </summary>
        private float GetPPTRatio(FileInstance file, int pageIndex)
        {
            return MobileEditorUtility.GetRatioInPPTX2Screen(file, pageIndex, SceneTrackManager.Instance.isWorld, SceneTrackManager.Instance.Version);
        }

        /// <summary>
        /// Snapshots each page of the current file in index order; nothing happens without a
        /// current file.
        /// </summary>
        private void RefreshPageSnapshot()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                int pageCount = FileManager.Instance.CurrentFile.PageCount;
                for (int cnt = 0; cnt < pageCount; cnt++)
                {
                    SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.GetPage(cnt));
                }
            }
        }
    }
}
