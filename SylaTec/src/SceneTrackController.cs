/*
 * Keeps one shared instance that picks a scene track for a presentation page and moves GameObjects
 * to match it. A scene track pairs a camera pose with a page pose. Initialize stores the
 * page-ratio callback and loads the track files into SceneTrackManager. SetPageSceneTrack then
 * picks a track index and raises OnPageTrackChanged. Listeners can use SetGObjByCamPoint and
 * SetGObjByPPTPoint to place the camera and the page. A page with a panorama key gets a track
 * built from that panorama's track infos; other pages get a loaded track, or a default track when
 * the index is out of range.
 */
using System;
using UnityEngine;
using PRIRAVEXCommon;

namespace SylaTec
{
    public class SceneTrackController
    {
        /// <summary>
        /// Created lazily by Instance; the lock keeps two threads from each building one on first
        /// access.
        /// </summary>
        private static SceneTrackController instance = null;
        private static readonly object locker = new object();

        /// <summary>
        /// Holds the handlers added and removed through OnPageTrackChanged; SetPageSceneTrack
        /// raises it.
        /// </summary>
        private WeakEvent<EventHandler<SceneTrackChangedEvent>> weakOnPageTrackChanged = new WeakEvent<EventHandler<SceneTrackChangedEvent>>();

        /// <summary>
        /// The three page defaults feed the fallback track in GetSceneTrackByTrackIndex.
        /// </summary>
        private readonly Vector3 _defaultPagePos = new Vector3(0, 0, -1450.0f);
        private readonly Vector3 _defaultPageEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
        private readonly Vector3 _defaultPageScale = new Vector3(1.0f, 1.0f, 1.0f);

        /// <summary>
        /// The camera defaults feed that fallback track and the null-track branch of
        /// SetGObjByCamPoint.
        /// </summary>
        private readonly Vector3 _defaultCameraPos = new Vector3(0f, 0f, -897.0f);
        private readonly Vector3 _defaultCameraEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
        private float _defaultCameraFieldOfView = 60;

        /// <summary>
        /// Set by Initialize; while it is null, every page-scale ratio is taken as 1.
        /// </summary>
        private GetPPTRatioAction _action;


        /// <summary>
        /// Returns the factor that multiplies a page's scale for the given file and page index.
        /// </summary>
        public delegate float GetPPTRatioAction(PriviZo.PPTFile.FileInstance file, int pageIndex);


        /// <summary>
        /// Double-checked lazy creation: the outer null test skips the lock once the instance
        /// exists, and the inner test stops a second construction by a thread that waited on the
        /// lock.
        /// </summary>
        public static SceneTrackController Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                            instance = new SceneTrackController();
                    }
                }

                return instance;
            }
        }

        public event EventHandler<SceneTrackChangedEvent> OnPageTrackChanged
        {
            add { weakOnPageTrackChanged.Add(value); }
            remove { weakOnPageTrackChanged.Remove(value); }
        }

        private SceneTrackController()
        {
        }

        /// <summary>
        /// Stores the callback first, then loads tracks from the folder at filePath.
        /// </summary>
        public void Initialize(string filePath, GetPPTRatioAction action)
        {
            _action = action;
            LoadTrack(filePath);
        }

        public void LoadTrack(string filePath)
        {
            // Loads only when the folder exists, except on mobile, where the load runs without
            // that check. The folder must hold PathPoint.json and CameraPoint.json.
            if (System.IO.Directory.Exists(filePath) || PRIRAVEXCommon.Platform.PlatformUtility.IsMobile)
            {
                PriviZo.PPTSceneModule.SceneTrackManager.Instance.Load(filePath, "PathPoint.json", "CameraPoint.json");
            }
        }


        public void Clear()
        {
            PriviZo.PPTSceneModule.SceneTrackManager.Instance.Clear();
        }

        /// <summary>
        /// The argument goes to GetSceneTrackByPageIndex, which reads it as a page index in the
        /// current file. The result is the zero vector when that lookup yields null.
        /// </summary>
        public Vector3 GetPPTPointPos(int trackIndex)
        {
            Vector3 pos = Vector3.zero;
            var track = GetSceneTrackByPageIndex(trackIndex);
            if (track != null)
            {
                pos = track.GetPPTPointPos();
            }
            return pos;
        }

        /// <summary>
        /// Raises OnPageTrackChanged at most once, and only for a non-null page with a non-negative
        /// pageIndex.
        /// </summary>
        public void SetPageSceneTrack(PriviZo.PPTPage.PageInstance page, int pageIndex, int pageTrackIndex, int prevPageTrackIndex, string panoramaKey = null)
        {
            if (page == null || pageIndex < 0)
                return;

            // Without a panorama key the index is chosen from the loaded tracks. When none are
            // loaded, no event is raised.
            if (string.IsNullOrEmpty(panoramaKey))
            {
                int trackCount = PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrackCount();
                if (trackCount > 0)
                {
                    // Choice order, with 4 tracks: pageTrackIndex 2 gives 2. Otherwise
                    // prevPageTrackIndex 3 gives (3+1)%4 = 0. With neither, pageIndex 6 gives 6%4
                    // = 2.
                    int targetIndex = -1;

                    //设置过摄像机的直接采取，否则采取顺序机制
                    if (pageTrackIndex < trackCount && pageTrackIndex >= 0)
                    {
                        targetIndex = pageTrackIndex;
                    }
                    else if (prevPageTrackIndex >= 0)
                    {
                        targetIndex = (prevPageTrackIndex + 1) % trackCount;
                    }
                    else
                    {
                        targetIndex = pageIndex % trackCount;
                    }

                    if (targetIndex >= 0 && targetIndex < trackCount && weakOnPageTrackChanged != null)
                    {
                        var track = PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrack(targetIndex);
                        // Listeners receive the page, the resolved track and the index chosen
                        // above.
                        var eventArgs = new SceneTrackChangedEvent()
                        {
                            Target = page,
                            SceneTrack = track,
                            SceneTrackIndex = targetIndex
                        };
                        weakOnPageTrackChanged.Raise(this, eventArgs);
                    }
                }
            }
            else
            {
                // On the panorama path the track comes from the current file's page at pageIndex,
                // not from the page argument. pageTrackIndex is passed through unchecked, so it
                // may be negative.
                if (weakOnPageTrackChanged != null)
                {
                    var eventArgs = new SceneTrackChangedEvent()
                    {
                        Target = page,
                        SceneTrack = GetSceneTrackByPageIndex(pageIndex),
                        SceneTrackIndex = pageTrackIndex
                    };
                    weakOnPageTrackChanged.Raise(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Does nothing for a null object. Position is set in world space and rotation as local
        /// Euler angles.
        /// </summary>
        public void SetGObjByCamPoint(GameObject gObj, PriviZo.PPTSceneModule.SceneTrack track)
        {
            if (gObj == null)
            {
                return;
            }

            // With no track, only position, rotation and field of view return to the defaults; the
            // clipping planes keep their current values.
            if (track == null)
            {
                gObj.transform.position = _defaultCameraPos;
                gObj.transform.localEulerAngles = _defaultCameraEulerAngles;
                var c = gObj.GetComponent<Camera>();
                if (c != null)
                {
                    c.fieldOfView = _defaultCameraFieldOfView;
                }
            }
            else
            {
                // The Camera settings apply only when the object has a Camera component; the
                // transform is moved either way.
                gObj.transform.position = track.GetCameraPos();
                gObj.transform.localEulerAngles = track.GetCameraRot();
                var c = gObj.GetComponent<Camera>();
                if (c != null)
                {
                    c.fieldOfView = track.GetCameraFOV();
                    c.nearClipPlane = track.CamPoint.ClippingPlaneNear;
                    c.farClipPlane = track.CamPoint.ClippingPlaneFar;
                }
            }
        }

        /// <summary>
        /// A null track resets the transform to the origin, with identity rotation and unit scale.
        /// </summary>
        public void SetGObjByPPTPoint(GameObject gObj, PriviZo.PPTSceneModule.SceneTrack trackInfo, int pageIndex)
        {
            if (gObj != null)
            {
                if (trackInfo == null)
                {
                    gObj.transform.position = Vector3.zero;
                    gObj.transform.rotation = Quaternion.identity;
                    gObj.transform.localScale = Vector3.one;
                }
                else
                {
                    gObj.transform.position = trackInfo.GetPPTPointPos();
                    gObj.transform.rotation = Quaternion.Euler(trackInfo.GetPPTPointRot());

                    // The file is found through the page that owns gObj, while pageIndex is passed
                    // to the ratio callback as given.
                    var page = GalroRo.FileManager.Instance.GetPage(gObj);
                    var file = GalroRo.FileManager.Instance.GetFileByPage(page);
                    var radio = _action == null ? 1.0f : _action(file, pageIndex);
                    // The track scale is multiplied by the ratio, e.g. scale (2,1,1) with ratio
                    // 0.5 becomes (1,0.5,0.5).
                    var scale = trackInfo.GetPPTPointScaleWithRatio();
                    scale.x *= radio;
                    scale.y *= radio;
                    scale.z *= radio;
                    gObj.transform.localScale = scale;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no current file or no page at pageIndex in it. Otherwise it
        /// returns GetSceneTrackByPage for that page, which is looked up twice.
        /// </summary>
        public PriviZo.PPTSceneModule.SceneTrack GetSceneTrackByPageIndex(int pageIndex)
        {
            return GalroRo.FileManager.Instance.CurrentFile == null ? null : GalroRo.FileManager.Instance.GetPage(GalroRo.FileManager.Instance.CurrentFile, pageIndex) == null ? null :
                GetSceneTrackByPage(GalroRo.FileManager.Instance.GetPage(GalroRo.FileManager.Instance.CurrentFile, pageIndex));
        }

        /// <summary>
        /// An index that is negative or not below the loaded count, including when no tracks are
        /// loaded, yields a new default track on each call. That track is never added to the
        /// manager.
        /// </summary>
        public PriviZo.PPTSceneModule.SceneTrack GetSceneTrackByTrackIndex(int trackIndex)
        {
            PriviZo.PPTSceneModule.SceneTrack track = null;
            int trackCount = PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrackCount();
            if (trackIndex >= 0 && trackIndex < trackCount)
            {
                track = PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrack(trackIndex);
            }
            else
            {
                //添加默认SceneTrack
                track = new PriviZo.PPTSceneModule.SceneTrack()
                {
                    CamPoint = new PriviZo.PPTSceneModule.CameraPointData { Position = _defaultCameraPos, Rotation = _defaultCameraEulerAngles, FOV = _defaultCameraFieldOfView },
                    PPTPoint = new PriviZo.PPTSceneModule.PPTPointData { Position = _defaultPagePos, Rotation = _defaultPageEulerAngles, Scale = _defaultPageScale }
                };
            }

            return track;
        }

        /// <summary>
        /// A null page gives null. A page without a panorama key always gets a track, loaded or
        /// default.
        /// </summary>
        public PriviZo.PPTSceneModule.SceneTrack GetSceneTrackByPage(PriviZo.PPTPage.PageInstance page)
        {
            PriviZo.PPTSceneModule.SceneTrack track = null;
            if (page != null)
            {
                if (string.IsNullOrEmpty(page.PanoramaKey))
                {
                    track = GetSceneTrackByTrackIndex(page.TrackIndex);
                }
                else
                {
                    // The panorama is created and its texture loaded from the resource path for
                    // its key only while HasPanorama reports it absent.
                    if (!PriviZo.Panorama.SceneThemePanoramaMgr.HasPanorama(page.PanoramaKey))
                    {
                        PriviZo.Panorama.SceneThemePanoramaMgr.CreatePanorama(page.PanoramaKey);
                        var path = GarreLor.ResFactory.Instance.GetFilePathByResourceId(page.PanoramaKey, string.Empty, string.Empty, string.Empty);
                        PriviZo.Panorama.SceneThemePanoramaMgr.LoadTexture(path, page.PanoramaKey);
                    }

                    var infos = PriviZo.Panorama.SceneThemePanoramaMgr.GetTrackInfos(page.PanoramaKey);
                    // A missing info array or an out-of-range TrackIndex leaves the track null.
                    if (infos != null && page.TrackIndex >= 0 && page.TrackIndex < infos.Length)
                    {
                        var trackIndex = page.TrackIndex;
                        if (trackIndex < 0) trackIndex = 0;
                        var trackInfo = infos[trackIndex];
                        // Stays at unit scale, with no ratio applied, when no scene tracks are
                        // loaded.
                        var appendScale = new Vector3(1.0f, 1.0f, 1.0f);

                        if (PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrackCount() > 0)
                        {
                            var file = GalroRo.FileManager.Instance.GetFileByPage(page);
                            var radio = _action == null ? 1.0f : _action(file, GalroRo.FileManager.Instance.GetPageIndex(file, page));
                            // When the panorama index is past the loaded tracks, track 0's scale
                            // is used; e.g. with 3 loaded tracks, index 5 takes track 0.
                            if (PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrackCount() > trackIndex)
                            {
                                appendScale = PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrack(trackIndex).GetPPTPointScaleWithRatio();
                            }
                            else
                            {
                                appendScale = PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrack(0).GetPPTPointScaleWithRatio();
                            }
                            appendScale.x *= radio;
                            appendScale.y *= radio;
                            appendScale.z *= radio;
                        }

                        // When a matching loaded track exists, the page position is replaced. It
                        // is set along the panorama camera's rotated +Z axis, at that track's
                        // camera-to-page distance. E.g. a camera at the origin with zero angles
                        // and distance 553 puts the page at (0,0,553).
                        if (trackIndex < PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrackCount())
                        {
                            var corTrack = PriviZo.PPTSceneModule.SceneTrackManager.Instance.GetSceneTrack(page.TrackIndex);
                            var distance = Vector3.Distance(corTrack.GetPPTPointPos(), corTrack.GetCameraPos());
                            trackInfo.Position = trackInfo.CameraPosition + (Quaternion.Euler(trackInfo.CameraEulerAngles) * new Vector3(0, 0, distance));
                        }
                        // Combines the panorama camera pose and page pose with the scale computed
                        // above.
                        track = new PriviZo.PPTSceneModule.SceneTrack(trackInfo.CameraPosition, trackInfo.CameraEulerAngles, trackInfo.CameraFieldOfView,
                                trackInfo.Position, trackInfo.EulerAngles, appendScale);
                    }
                }
            }
            return track;
        }
    }
}
