/*
 * Singleton that keeps one background object per page root, used as a video backdrop (type 0) or a
 * dynamic sky (type 1). OnSetVideoSceneBG turns an id into a file name and then creates the page's
 * entry or reuses it. It resets the FitInCamera distance when the type changes, shows the object
 * and restarts playback from streaming assets. On the first ready frame, OnVideoSceneAppliedEvent
 * is raised. Init must supply the prefab before any background is created. The close methods only
 * hide the object and keep the entry for reuse.
 */
using DynamicSkyComponent;
using RenderHeads.Media.AVProVideo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace DynamicSkyComponent
{
    public class VideoBackGroundManager : MonoSingletonBase<VideoBackGroundManager>
    {
        public const string AB_EXTERNALMODEL = "dynamicsky";

        /// <summary>
        /// Passed to FitInCamera.SetDistance: the first for type 0, the second for every other
        /// type.
        /// </summary>
        public static float VideoBgDistance = 2;
        public static float SkyDistance = 1200;

        private GameObject mTerrainBg;
        private GameObject _videoBgPrefab;

        public UnityAction<MediaPlayer> OnVideoSceneAppliedEvent;
        public GameObject TerrainBg
        {
            get
            {
                // Creates an empty object named TerrainBg on first use, or again if the old one is
                // null or destroyed.
                mTerrainBg = mTerrainBg == null ? new GameObject("TerrainBg") : mTerrainBg;
                return mTerrainBg;
            }

            set { mTerrainBg = value; }
        }

        public Dictionary<GameObject, PageVideoBg> PageVideoBgs
        {
            get { return _pageVideoBgs; }
            set { _pageVideoBgs = value; }
        }

        private Dictionary<GameObject, PageVideoBg> _pageVideoBgs = new Dictionary<GameObject, PageVideoBg>();
        #region public
        public class PageVideoBg
        {
            public int bgType;                      //0:视频背景  1:动态天空
            public GameObject videoBg;
            public string videoPath;                
            public MediaPlayer player;            
            public FitInCamera fitCamera;
        }
        public void OnSetVideoSceneBG(int id, GameObject pageRoot,int type, Transform parent = null)
        {
            // An id outside 0 to 9 gives a null name, which string.Format turns into the bare
            // "ExternalVideo/" path.
            string videoFileName = GetVideoPath(id);
            string path = string.Format("ExternalVideo/{0}", videoFileName);
            // -1 makes a newly created entry differ from any type other than -1, so its distance
            // gets set below.
            int oldType = -1;
            // Reuse needs both an entry and a live object; a missing or destroyed object leads to
            // a new instance, and AddDicInfo overwrites the entry.
            if (pageRoot != null && _pageVideoBgs.ContainsKey(pageRoot) && _pageVideoBgs[pageRoot] != null && _pageVideoBgs[pageRoot].videoBg != null)
            {
                oldType = _pageVideoBgs[pageRoot].bgType;
                _pageVideoBgs[pageRoot].videoPath = videoFileName;
                _pageVideoBgs[pageRoot].bgType = type;
            }
            else
            {
                //新建视频背景
                GameObject go = CreateVideoBG(parent);
                MediaPlayer player = go.FindDeepChildComp<MediaPlayer>("AVPro", true);
                AddDicInfo(path, pageRoot, type, go, player);            
            }
            // For example, switching a page from video (0) to sky (1) sets the distance to 1200,
            // while reusing the same type keeps the current distance.
            if(type != oldType)
            {
                //设置显示类型
                FitInCamera fit = _pageVideoBgs[pageRoot].fitCamera;
                if (type == 0)
                {
                    // fitCamera can be null when no matching component was found, so the distance
                    // call is skipped.
                    fit?.SetDistance(VideoBgDistance);
                }
                else
                {
                    fit?.SetDistance(SkyDistance);
                }
            }
            _pageVideoBgs[pageRoot].videoBg.SetActive(true);
            // Playback restarts on every call, even when the file is unchanged.
            MediaStartPlay(_pageVideoBgs[pageRoot].player, path);

        }

        public void Init(GameObject videoBgPrefab)
        {
            _videoBgPrefab = videoBgPrefab;
        }

        /// <summary>
        /// 获取背景视频
        /// </summary>
        /// <param name="pageRoot"></param>
        /// <returns></returns>
        public string GetVideoPath(GameObject pageRoot)
        {
            if (pageRoot != null && _pageVideoBgs.ContainsKey(pageRoot))
            {
                return _pageVideoBgs[pageRoot].videoPath;
            }
            return string.Empty;
        }
        

        /// <summary>
        /// 获取当前背景视频实例
        /// </summary>
        /// <param name="pageRoot"></param>
        /// <returns></returns>
        public GameObject GetVideoGo(GameObject pageRoot)
        {
            if (pageRoot != null && _pageVideoBgs.ContainsKey(pageRoot))
            {
                return _pageVideoBgs[pageRoot].videoBg;
            }
            return null;
        }

        /// <summary>
        /// 获取当前背景类型
        /// </summary>
        /// <param name="pageRoot"></param>
        /// <returns></returns>
        public int GetVideoType(GameObject pageRoot)
        {
            // Returns -1 for a null or unknown page, which stays distinct from the types 0 and 1.
            if (pageRoot != null && _pageVideoBgs.ContainsKey(pageRoot))
            {
                return _pageVideoBgs[pageRoot].bgType;
            }
            return -1;
        }
        /// <summary>
        /// 结束视频背景
        /// </summary>
        public void OnCloseVideoBg(GameObject pageRoot)
        {
            // Hides the background only if the page currently uses the video type; a sky page is
            // left visible.
            if (pageRoot != null && _pageVideoBgs.ContainsKey(pageRoot) && _pageVideoBgs[pageRoot]!=null && _pageVideoBgs[pageRoot].bgType == 0)
            {
                CloseVideoBg(pageRoot);
            }
        }

        /// <summary>
        /// 结束动态天空
        /// </summary>
        public void OnCloseDynamicSky(GameObject pageRoot)
        {
            // Hides the background only if the page currently uses the sky type; a video page is
            // left visible.
            if (pageRoot != null && _pageVideoBgs.ContainsKey(pageRoot) && _pageVideoBgs[pageRoot] != null && _pageVideoBgs[pageRoot].bgType == 1)
            {
                CloseVideoBg(pageRoot);
            }
        }
        /// <summary>
        /// Ids 0 to 9 map to file names under the ExternalVideo folder; any other id returns null.
        /// </summary>
        private string GetVideoPath(int id)
        {
            string path = null;
            switch (id)
            {
                case 0:
                    path = "wash painting.mp4";
                    break;
                case 1:
                    path = "aurora.mov";
                    break;
                case 2:
                    path = "Dottedlinetechnology.mov";
                    break;
                case 3:
                    path = "greenbristlegrass.mov";
                    break;
                case 4:
                    path = "greenbristlegrass2.mov";
                    break;
                case 5:
                    path = "seawave.mov";
                    break;
                case 6:
                    path = "SpaceNebula.mov";
                    break;
                case 7:
                    path = "StarryNight.mov";
                    break;
                case 8:
                    path = "orederVideo.mp4";//氛围视频;
                    break;
                case 9:
                    path = "Whale.mov";
                    break;
            }
            return path;
        }

        /// <summary>
        /// Needs Init to have set the prefab. The instance sits at its parent's origin with unit
        /// scale and is made active.
        /// </summary>
        private GameObject CreateVideoBG(Transform parent=null)
        {
            GameObject videoBG = Instantiate(_videoBgPrefab,parent);
            videoBG.AddComponent<Canvas>();
            Transform trans = videoBG.transform;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            videoBG.SetActive(true);
            return videoBG;
        }

        /// <summary>
        /// Closes any current media before opening the new path, relative to the StreamingAssets
        /// folder. It then subscribes OnLoadedVideo, which unsubscribes itself at the first ready
        /// frame.
        /// </summary>
        private void MediaStartPlay(MediaPlayer _player, string _strVideoPath)
        {
            if(_player != null)
            {
                _player.CloseVideo();
                _player.m_VideoPath = _strVideoPath;
                _player.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, _strVideoPath, true);
                _player.m_AutoStart = true;
                _player.m_AutoOpen = true;
                _player.Events.AddListener(OnLoadedVideo);
                Utils.SetActive(TerrainBg, false);
                Utils.SetActive(TerrainBg, false);
            }
        }

        /// <summary>
        /// Other event types are ignored. Removing the listener after the first frame means each
        /// MediaStartPlay call raises the event at most once through this subscription.
        /// </summary>
        private void OnLoadedVideo(MediaPlayer mediaPlayer, MediaPlayerEvent.EventType eventtype, ErrorCode errCode)
        {
            if(mediaPlayer!=null && eventtype == MediaPlayerEvent.EventType.FirstFrameReady)
            {
                if(OnVideoSceneAppliedEvent!=null)
                {
                    OnVideoSceneAppliedEvent.Invoke(mediaPlayer);
                }
                mediaPlayer.Events.RemoveListener(OnLoadedVideo);
            }
        }

        /// <summary>
        /// Only deactivates the object; the entry and its player stay so OnSetVideoSceneBG can
        /// reuse them.
        /// </summary>
        private void CloseVideoBg(GameObject pageRoot)
        {
            if (pageRoot != null && _pageVideoBgs.ContainsKey(pageRoot))
            {
                var videoBg = _pageVideoBgs[pageRoot].videoBg;
                if (videoBg != null && videoBg.gameObject.activeSelf)
                {
                    videoBg.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Creates the entry if it is missing, then always overwrites the type and path. The object
        /// and player are replaced only when non-null, and fitCamera is looked up again from the
        /// new object.
        /// </summary>
        private void AddDicInfo(string videoPath,GameObject pageRoot,int type,GameObject go=null, MediaPlayer player=null)
        {
            if (!_pageVideoBgs.ContainsKey(pageRoot))
            {
                var pvBg = new PageVideoBg();
                _pageVideoBgs.Add(pageRoot, pvBg);
            }
            _pageVideoBgs[pageRoot].bgType = type;
            _pageVideoBgs[pageRoot].videoPath = videoPath;
            if (go != null)
            {
                _pageVideoBgs[pageRoot].videoBg = go;
                _pageVideoBgs[pageRoot].fitCamera = go.FindDeepChildComp<FitInCamera>("Image", true);
            }
            if (player != null)
            {
                _pageVideoBgs[pageRoot].player = player;
            }
        }
        #endregion
    }
}
