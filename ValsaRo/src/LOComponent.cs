/*
 * Starts the LO parse manager and listens for its parse events. When a page's items finish
 * parsing, the page root is scaled by its scene track's PPT point scale times a file-to-screen
 * ratio, then snapshotted after a delay. Release releases the parse manager before detaching the
 * handlers.
 */
using System;
using System.Threading;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using GalroRo;
using SylaTec;
using SylaTec.LO;
using UnityEngine;

namespace ValsaRo
{
    /// <summary>
    /// LO解析
    /// </summary>
    class LOComponent : IComponent
    {
        public string ComponentName
        {
            get
            {
                return "LO解析";
            }
        }

        public void Init(string tempDirctory)
        {
            LOParseManager.Instance.Initialize(tempDirctory);

            LOParseManager.Instance.OnParsePagesInsertCompletedEvent += Instance_OnParsePagesInsertCompletedEvent;
            LOParseManager.Instance.OnParseCompletedEvent += Instance_OnParseCompletedEvent;
            LOParseManager.Instance.OnFileBrokenEvent += OnPPTFileBroken;
            LOParseManager.Instance.OnParsePageCompletedEvent += OnParsePageItemsCompleted;

            // This caps the process-wide thread pool at 8 worker and 8 I/O completion threads; the
            // call returns false and changes nothing if 8 is below the processor count, and that
            // result is ignored.
            ThreadPool.SetMaxThreads(8, 8);
        }

        public void Release()
        {
            // Application.isEditor is passed so the release can differ between the editor and a
            // player build.
            LOParseManager.Instance.DoRelease(Application.isEditor);
            LOParseManager.Instance.OnParsePagesInsertCompletedEvent -= Instance_OnParsePagesInsertCompletedEvent;
            LOParseManager.Instance.OnParseCompletedEvent -= Instance_OnParseCompletedEvent;
            LOParseManager.Instance.OnFileBrokenEvent -= OnPPTFileBroken;
            LOParseManager.Instance.OnParsePageCompletedEvent -= OnParsePageItemsCompleted;
        }

        private void Instance_OnParseCompletedEvent(object sender, EventArgs e)
        {

        }

        private void Instance_OnParsePagesInsertCompletedEvent(object sender, EventArgs e)
        {

        }

        private void OnParsePageItemsCompleted(string fileId, string pageID)
        {
            // A file id that is not known is ignored without a log, while a missing page or page
            // root logs a warning.
            FileInstance file = FileManager.Instance.GetFileById(fileId);
            if (file != null)
            {
                PageInstance page = file.GetPageById(pageID);

                if (page != null && page.Root != null)
                {
                    int newIndex = FileManager.Instance.GetPageIndex(file, page);

                    //设置page缩放大小
                    try
                    {
                        // The ratio depends on the page's index in the file and on the track
                        // manager's world flag and version.
                        float ratio = MobileEditorUtility.GetRatioInPPTX2Screen(file, newIndex,
                            SceneTrackManager.Instance.isWorld,
                            SceneTrackManager.Instance.Version);
                        // When the page's TrackIndex has no scene track, the method warns and
                        // returns from inside the try, so the page keeps its scale and is not
                        // snapshotted.
                        SceneTrack track = SceneTrackManager.Instance.GetSceneTrack(page.TrackIndex);
                        if (track == null)
                        {
                            LogHelper.Log("Can't get scene track. page index: " + newIndex, LogHelper.LogType.Warning);
                            return;
                        }

                        // Every axis is multiplied by the ratio: a track scale of (2, 2, 1) with
                        // ratio 0.5 gives (1, 1, 0.5).
                        Vector3 scale = track.GetPPTPointScaleWithRatio();
                        scale.x = scale.x * ratio;
                        scale.y = scale.y * ratio;
                        scale.z = scale.z * ratio;
                        page.Root.transform.localScale = scale;


                        SnapshotHelper.SnapshotPageDelay(page, 0.1f);
                    }
                    catch (Exception e)
                    {
                        // Any exception from the ratio or track lookup is logged with the page
                        // index, and nothing after the failing step is applied.
                        Debug.LogErrorFormat("## Uni Error ## Cls:LOParseManager Func:OnParsePageCompeleted PageIndex:{0} Info:{1}", newIndex, e);
                    }
                }
                else
                {
                    LogHelper.Log("Page or page root is null. page id:" + pageID, LogHelper.LogType.Warning);
                }
            }
        }

        private void OnPPTFileBroken(object sender, EventArgs e)
        {

        }

        private bool OnParseItemComplete(BaseInstance item)
        {
            return true;
        }

        private void OnRenderItem(PageInstance page)
        {
            SnapshotHelper.SnapshotPage(page);
        }
    }
}
