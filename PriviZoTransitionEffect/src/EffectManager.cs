/*
 * Runs camera transitions between two viewpoints using two hidden effect cameras created by Init,
 * a pair of camera paths loaded by XML key and cached, and an EffectBase component placed on
 * camera 00. A start method stops any running transition, loads and recalculates the paths, and
 * plays the first path on camera 00. OnCamPath01AnimStart then attaches and plays the effect. The
 * effect's middle event starts the second path on camera 01, and its end events hide the cameras
 * and notify the listeners. _bPlaying blocks overlapping starts, _bMoveBack swaps which path runs
 * first, and isPlayed lets the middle step run once per transition.
 */
namespace PriviZo.TransitionEffect
{
    using PriviZo.AssetManagement;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using UnityEngine.Events;
    using Tools = PriviZo.AssetManagement.Tools;

    public class EffectManager : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance. LoadCameraPath and CreateCameraPath join it with relative
        /// paths, so it must be set before the first path or prefab is loaded.
        /// </summary>
        private static string defaultAssetBundleFolder;

        public static string DefaultAssetBundleFolder
        {
            get { return defaultAssetBundleFolder; }
            set { defaultAssetBundleFolder = value; }
        }
        /// <summary>
        /// It is appended to DefaultAssetBundleFolder by plain string concatenation rather than
        /// Path.Combine, which is why it begins with a slash.
        /// </summary>
        public const string ABPath = "/TransitionEffect/3dppt_transition.ab";
        /// <summary>
        /// Cache of loaded paths keyed by the XML path string given to LoadCamPaths. Each key maps
        /// to one instantiated CameraPath that later transitions reuse.
        /// </summary>
        public Dictionary<string, CameraPath> _camPath = new Dictionary<string, CameraPath>();
        /// <summary>
        /// A CameraPathOri built once per key from the cached path. It is handed to RecalculatePath
        /// and PlayCamAnim together with that path.
        /// </summary>
        private Dictionary<string, CameraPathOri> _camEffectPathOri = new Dictionary<string, CameraPathOri>();
        /// <summary>
        /// Paired with _curCamPath00 and _curCamPath01. LoadCamPath always sets each one together
        /// with its path.
        /// </summary>
        private CameraPathOri _curCamEffectPathOri00 = null;
        private CameraPathOri _curCamEffectPathOri01 = null;


        /// <summary>
        /// Camera that plays the first path and carries the effect component. Init gives it depth
        /// 4.
        /// </summary>
        private Camera _effectCamCompl00;
        /// <summary>
        /// 特效相机对象 复杂的特效
        /// </summary>
        public Camera EffectCamCompl00 { get { return _effectCamCompl00; } set { _effectCamCompl00 = value; } }
        private Camera _effectCamCompl01;
        /// <summary>
        /// 特效相机对象 复杂的特效
        /// </summary>
        public Camera EffectCamCompl01 { get { return _effectCamCompl01; } set { _effectCamCompl01 = value; } }

        /// <summary>
        /// OnCamPath01Anim uses this to choose which effect component to attach. OnEffectMiddle
        /// uses it to decide whether the second path starts at the middle event.
        /// </summary>
        private EffectType _curEffectType = EffectType.ST_CamBlurEffect;
        public EffectType CurEffectType { get { return _curEffectType; } set { _curEffectType = value; } }
        /// <summary>
        /// Set while a transition runs. Every start method returns at once when it is true, and
        /// StopEffect or OnCamPath02End clears it.
        /// </summary>
        private bool _bPlaying = false;
        public bool bPlaying { get { return _bPlaying; } set { _bPlaying = value; } }
        /// <summary>
        /// The effect component currently on camera 00. OnCamPath01Anim replaces it for the path
        /// types and keeps it as set for the custom, 2D move and 2D fade types.
        /// </summary>
        private EffectBase _effectCompl;


        /// <summary>
        /// Paths of the current transition. Moving forward, path 00 is recalculated from the start
        /// pose and path 01 from the destination pose; Play swaps this when moving back.
        /// </summary>
        private CameraPath _curCamPath00;
        private CameraPath _curCamPath01;

        private CameraPathManager _camPathMgr;
        private GameObject _prefab;
        public static float BackSpeedRate = 1.5f;
        public UnityAction<Camera> OnTransEffectPathStart;
        public UnityAction OnTransEffectOutListener;
        public UnityAction OnTransEffectMidListener;
        public UnityAction OnTransEffectInListener;
        public UnityAction<float> OnTransitEfctCompletedListener;
        /// <summary>
        /// When true the transition runs in reverse: path 01 plays first on camera 00 and path 00
        /// second on camera 01. The end callbacks then react only to their back variants.
        /// </summary>
        private bool _bMoveBack = false;
        /// <summary>
        /// Handed to the radial blur and 2D fade effects as EffectDatakey.
        /// </summary>
        private string _effectDataKey;

        /// <summary>
        /// Must run before any start method, because those methods use the path manager and both
        /// effect cameras that are created here.
        /// </summary>
        public void Init(GameObject go)
        {
            _camPathMgr = new CameraPathManager();
            GameObject goEffectCamCompl00 = new GameObject("Effect Camera 00");
            // The camera starts inactive; StopEffect and OnCamPath02End switch both cameras off
            // again after each transition.
            goEffectCamCompl00.SetActive(false);
            _effectCamCompl00 = goEffectCamCompl00.AddComponent<Camera>();
            _effectCamCompl00.depth = 4;
            _effectCamCompl00.farClipPlane = 5000; //最远深度
            _effectCamCompl00.allowHDR = false;
            // Parented under the manager so the camera goes with it when the manager's object is
            // destroyed.
            goEffectCamCompl00.transform.SetParent(this.transform);


            GameObject goEffectCamCompl01 = new GameObject("Effect Camera 01");
            goEffectCamCompl01.SetActive(false);
            _effectCamCompl01 = goEffectCamCompl01.AddComponent<Camera>();
            // Depth 5 against 4, so camera 01 renders after, and over, camera 00 when both are
            // active.
            _effectCamCompl01.depth = _effectCamCompl00.depth + 1;
            _effectCamCompl01.farClipPlane = 5000; //最远深度
            _effectCamCompl01.allowHDR = false;
            goEffectCamCompl01.transform.SetParent(this.transform);
        }

        /// <summary>
        /// Retargets only the first event (index 0) of the path to tGObj and leaves any later
        /// events as they are.
        /// </summary>
        private void SetCamPathEvtTarget(CameraPath camPath, GameObject tGObj)
        {
            if (camPath != null)
            {

                if (camPath.eventList != null)
                {
                    CameraPathEvent evtSt = camPath.eventList[0];
                    if (evtSt != null)
                    {
                        evtSt.target = tGObj;
                    }
                }
            }
        }

        /// <summary>
        /// Full teardown: drops all listeners, clears and destroys the current path objects, and
        /// destroys both effect cameras.
        /// </summary>
        public void Destroy()
        {
            OnTransEffectInListener = null;
            OnTransEffectMidListener = null;
            OnTransEffectOutListener = null;
            OnTransEffectPathStart = null;
            OnTransitEfctCompletedListener = null;

            if (_curCamPath00 != null)
            {
                _curCamPath00.Clear();
                GameObject.Destroy(_curCamPath00.gameObject);
            }
            _curCamPath00 = null;
            if (_curCamPath01 != null)
            {
                _curCamPath01.Clear();
                GameObject.Destroy(_curCamPath01.gameObject);
            }
            _curCamPath01 = null;

            if (_effectCamCompl00 != null) GameObject.Destroy(_effectCamCompl00.gameObject);
            if (_effectCamCompl01 != null) GameObject.Destroy(_effectCamCompl01.gameObject);
        }
        /// <summary>
        /// Makes OnEffectMiddle act only once per transition. Every start method and LoadCamPaths
        /// reset it.
        /// </summary>
        bool isPlayed = false;
        /// <summary>
        /// Loads the first and second paths into _curCamPath00 and _curCamPath01. If both keys are
        /// equal, both fields hold the same cached instance.
        /// </summary>
        public void LoadCamPaths(string pathXml1, string pathXml2)
        {
            isPlayed = false;
            LoadCamPath(pathXml1, ref _curCamPath00, ref _curCamEffectPathOri00);
            LoadCamPath(pathXml2, ref _curCamPath01, ref _curCamEffectPathOri01);
            // Both path objects are hidden right after loading, including paths that came from the
            // cache.
            _curCamPath00.gameObject.SetActive(false);
            _curCamPath01.gameObject.SetActive(false);
        }

        /// <summary>
        /// Gets the path from the cache, creating it on a miss, then pairs it with a CameraPathOri
        /// that is built only once per key.
        /// </summary>
        private void LoadCamPath(string pathXml, ref CameraPath cameraPath, ref CameraPathOri curCamEffectPathOri)
        {
            CameraPath camPath00 = LoadCameraPath(pathXml);
            CameraPathOri pathOri00 = DicGet(_camEffectPathOri, pathXml);
            if(pathOri00 == null)
            {
                // Indexes _camPath directly, which works because LoadCameraPath above has just
                // added this key on a miss.
                pathOri00 = new CameraPathOri(_camPath[pathXml]);
                _camEffectPathOri[pathXml] = pathOri00;
            }
            cameraPath = camPath00;
            curCamEffectPathOri = pathOri00;
            SetCamPathEvtTarget(cameraPath, this.gameObject);
        }



        /// <summary>
        /// Stops the running transition and drops all listeners, but keeps the cameras, paths and
        /// caches, so the manager can start again without another Init.
        /// </summary>
        public void Exit()
        {
            StopEffect();
            OnTransEffectInListener = null;
            OnTransEffectMidListener = null;
            OnTransEffectOutListener = null;
            OnTransEffectPathStart = null;
            OnTransitEfctCompletedListener = null;
        }
        /// <summary>
        /// Transition without camera paths: Custom2DMove receives the items and both poses through
        /// SetTrackTrans, and its complete event leads to OnCamPath02End.
        /// </summary>
        public void Start2DMoveEffect(Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot, List<GameObject> items, bool bMoveBack = false)
        {

            if (_bPlaying) return;

            isPlayed = false;
            _bMoveBack = bMoveBack;

            // The listener is called before StopEffect, so it receives camera 01 while any
            // previous transition is still running.
            if (OnTransEffectPathStart != null) OnTransEffectPathStart(_effectCamCompl01);

            CurEffectType = EffectType.ST_2DMove;
            // Stops the previous effect component while _effectCompl still refers to it, before it
            // is replaced on the next line.
            StopEffect();
            _effectCompl = Tools.GetOrAddComponent<Custom2DMove>(_effectCamCompl00.gameObject);
            ((Custom2DMove)_effectCompl).SetItems(items);

            _effectCompl.SetTrackTrans(startPos, destPos, startRot, destRot);

            //相机重置
            if (_effectCamCompl00 == null || _effectCamCompl01 == null) return;

            // Camera 00 starts at the given pose with the main camera's field of view and viewport
            // rect.
            _effectCamCompl00.transform.position = startPos;
            _effectCamCompl00.transform.eulerAngles = startRot;
            float fieldOfView = Camera.main.fieldOfView;
            _effectCamCompl00.fieldOfView = fieldOfView;
            if (CurEffectType == EffectType.ST_CamDirectionWipeEffect)
            {
                Rect destRect0 = new Rect(0, 0, 1f, 1.0f); //Effect Camera 0 Rect 位置大小
                _effectCamCompl01.rect = destRect0;
            }
            else
            {
                _effectCamCompl01.fieldOfView = fieldOfView;
            }
            Rect srcRect = Camera.main.rect;
            _effectCamCompl00.rect = srcRect;

            _bPlaying = true;
            // Removing the handler before adding it keeps a single subscription even when the same
            // component is reused across transitions.
            _effectCompl.OnEffectComplete -= new EffectBase.EffectCompleteDelegate(OnCamPath02End);
            _effectCompl.OnEffectComplete += new EffectBase.EffectCompleteDelegate(OnCamPath02End);
            // Called directly because this type has no path whose end could trigger it. For
            // ST_2DMove, OnCamPath01Anim keeps the Custom2DMove component, hooks its middle and
            // end events and plays it.
            OnCamPath01AnimStart();

            if (OnTransEffectInListener != null) OnTransEffectInListener();
        }
        /// <summary>
        /// 2D fade with paths: loads both paths, plays the first on camera 00 through Play, and
        /// starts CustomTwoDFadeEffect at the same time. Its middle event starts the second path
        /// and its end event runs OnEffectEnd.
        /// </summary>
        public void StartTwoDFadeEffect(Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot, string pathXml1, string pathXml2, string effectDataKey, List<GameObject> items, bool bMoveBack = false)
        {

            if (_bPlaying) return;

            isPlayed = false;



            if (OnTransEffectPathStart != null) OnTransEffectPathStart(_effectCamCompl01);

            CurEffectType = EffectType.ST_2DFade;
            _effectDataKey = effectDataKey;
            _bMoveBack = bMoveBack;

            StopEffect();
            // LoadCamPaths also resets isPlayed.
            LoadCamPaths(pathXml1, pathXml2);
            _effectCompl = Tools.GetOrAddComponent<CustomTwoDFadeEffect>(_effectCamCompl00.gameObject);
            if (_effectCompl != null)
            {
                ((CustomTwoDFadeEffect)_effectCompl).EffectDatakey = _effectDataKey;
                ((CustomTwoDFadeEffect)_effectCompl).SetItems(items);
            }

            this.Play(startPos, startRot, destPos, destRot, bMoveBack);
            // OnCamPath01Anim skips hooking for ST_2DFade, so this method is the only place where
            // the handlers are attached for this type.
            _effectCompl.Play(_bMoveBack);
            _effectCompl.OnEffectMiddle -= new EffectBase.EffectMiddleDelegate(OnEffectMiddle);
            _effectCompl.OnEffectMiddle += new EffectBase.EffectMiddleDelegate(OnEffectMiddle);
            _effectCompl.OnEffectComplete -= new EffectBase.EffectCompleteDelegate(OnEffectEnd);
            _effectCompl.OnEffectComplete += new EffectBase.EffectCompleteDelegate(OnEffectEnd);


            if (OnTransEffectInListener != null) OnTransEffectInListener();
        }
        /// <summary>
        /// Generic form of the 2D move start for any EffectBase type T, which is found or added on
        /// camera 00. Unlike Start2DMoveEffect, it plays the effect through OnCamPath01AnimStart
        /// before it hooks OnCamPath02End.
        /// </summary>
        public void StartEffect<T>(Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot, bool bMoveBack = false) where T : EffectBase
        {
            if (_bPlaying) return;

            isPlayed = false;
            _bMoveBack = bMoveBack;

            if (OnTransEffectPathStart != null) OnTransEffectPathStart(_effectCamCompl01);

            CurEffectType = EffectType.ST_Custom;
            StopEffect();
            _effectCompl = Tools.GetOrAddComponent<T>(_effectCamCompl00.gameObject);

            _effectCompl.SetTrackTrans(startPos, destPos, startRot, destRot);

            //相机重置
            if (_effectCamCompl00 == null || _effectCamCompl01 == null) return;

            _effectCamCompl00.transform.position = startPos;
            _effectCamCompl00.transform.eulerAngles = startRot;
            float fieldOfView = Camera.main.fieldOfView;
            _effectCamCompl00.fieldOfView = fieldOfView;
            if (CurEffectType == EffectType.ST_CamDirectionWipeEffect)
            {
                Rect destRect0 = new Rect(0, 0, 1f, 1.0f); //Effect Camera 0 Rect 位置大小
                _effectCamCompl01.rect = destRect0;
            }
            else
            {
                _effectCamCompl01.fieldOfView = fieldOfView;
            }
            Rect srcRect = Camera.main.rect;
            _effectCamCompl00.rect = srcRect;

            _bPlaying = true;
            OnCamPath01AnimStart();

            _effectCompl.OnEffectComplete -= new EffectBase.EffectCompleteDelegate(OnCamPath02End);
            _effectCompl.OnEffectComplete += new EffectBase.EffectCompleteDelegate(OnCamPath02End);


            if (OnTransEffectInListener != null) OnTransEffectInListener();
        }
        /// <summary>
        /// Path-driven start for the given EffectType. ST_NONE does no work and fires every
        /// listener at once, in the order path start, out, middle, in, and completed(0). For other
        /// types only the first path is played here; the effect stage is left to
        /// OnCamPath01AnimStart.
        /// </summary>
        public void StartEffect(EffectType effectType, Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot, string pathXml1, string pathXml2, string effectDataKey, bool bMoveBack = false)
        {

            if (_bPlaying) return;

            if (effectType == EffectType.ST_NONE)
            {

                if (OnTransEffectPathStart != null) OnTransEffectPathStart(_effectCamCompl01);
                if (OnTransEffectOutListener != null) OnTransEffectOutListener();
                if (OnTransEffectMidListener != null) OnTransEffectMidListener();
                if (OnTransEffectInListener != null) OnTransEffectInListener();
                if (OnTransitEfctCompletedListener != null) OnTransitEfctCompletedListener(0);
                return;
            }
            if (OnTransEffectPathStart != null) OnTransEffectPathStart(_effectCamCompl01);

            CurEffectType = effectType;
            _effectDataKey = effectDataKey;
            _bMoveBack = bMoveBack;

            // StopEffect runs before LoadCamPaths so the animations of the previous paths are
            // stopped before _curCamPath00 and _curCamPath01 are replaced.
            StopEffect();
            LoadCamPaths(pathXml1, pathXml2);
            this.Play(startPos, startRot, destPos, destRot, bMoveBack);

            if (OnTransEffectInListener != null) OnTransEffectInListener();
        }
        /// <summary>
        /// Returns the manager to idle: clears _bPlaying, hides both cameras, stops both path
        /// animations and stops the current effect. Each step is skipped when its object is null,
        /// so it can run before Init or several times in a row.
        /// </summary>
        public void StopEffect()
        {
            _bPlaying = false;
            if (_effectCamCompl00 != null)
            {
                _effectCamCompl00.gameObject.SetActive(false);
            }

            if (_effectCamCompl01 != null)
            {
                _effectCamCompl01.gameObject.SetActive(false);
            }

            if (_curCamPath00 != null && _camPathMgr != null) _camPathMgr.StopCamAnim(_curCamPath00);
            if (_curCamPath01 != null && _camPathMgr != null) _camPathMgr.StopCamAnim(_curCamPath01);

            if (_effectCompl != null) _effectCompl.Stop();
        }
        /// <summary>
        /// Places camera 00 at the start pose and recalculates both paths. Forward, path 00 uses
        /// the start pose and path 01 the destination; moving back these are swapped and path 01 is
        /// the one played on camera 00.
        /// </summary>
        private void Play(Vector3 startPos, Vector3 startRot, Vector3 toPos, Vector3 toRot, bool moveBack)
        {
            //相机重置
            if (_effectCamCompl00 == null || _effectCamCompl01 == null) return;

            _effectCamCompl00.transform.position = startPos;
            _effectCamCompl00.transform.eulerAngles = startRot;
            float fieldOfView = Camera.main.fieldOfView;
            _effectCamCompl00.fieldOfView = fieldOfView;
            if (CurEffectType == EffectType.ST_CamDirectionWipeEffect)
            {
                Rect destRect0 = new Rect(0, 0, 1f, 1.0f); //Effect Camera 0 Rect 位置大小
                _effectCamCompl01.rect = destRect0;
            }
            else
            {
                _effectCamCompl01.fieldOfView = fieldOfView;
            }
            Rect srcRect = Camera.main.rect;
            _effectCamCompl01.rect = srcRect;

            if (_camPathMgr != null)
            {
                if (moveBack)
                {
                    _camPathMgr.RecalculatePath(_curCamPath00, toPos, toRot, _curCamEffectPathOri00, false);
                    _camPathMgr.RecalculatePath(_curCamPath01, startPos, startRot, _curCamEffectPathOri01, true);
                }
                else
                {
                    _camPathMgr.RecalculatePath(_curCamPath00, startPos, startRot, _curCamEffectPathOri00, false); // 设置初始位置 
                    _camPathMgr.RecalculatePath(_curCamPath01, toPos, toRot, _curCamEffectPathOri01, true); // 设置初始位置 
                }
                if (moveBack)
                {
                    _camPathMgr.PlayCamAnim(_curCamPath01, _effectCamCompl00.gameObject, moveBack, _curCamEffectPathOri01, null);
                }
                else
                {
                    _camPathMgr.PlayCamAnim(_curCamPath00, _effectCamCompl00.gameObject, moveBack, _curCamEffectPathOri00, null);
                }
                // Only set when the path manager exists; without it nothing plays and _bPlaying
                // stays false.
                _bPlaying = true;
            }
        }

        /// <summary>
        /// This and OnCamPath01AnimEnd are public path-end hooks. Each one advances to
        /// OnCamPath01AnimStart only in its own direction, so the event for the other direction is
        /// ignored.
        /// </summary>
        public void OnCamPath01BackAnimEnd()
        {
            if (_bMoveBack) OnCamPath01AnimStart();
        }

        public void OnCamPath01AnimEnd()
        {
            if (!_bMoveBack) OnCamPath01AnimStart();
        }

        /// <summary>
        /// Moves on to the effect stage. For every type except direction wipe and radial blur it
        /// first stops the animation of path 00; those two leave path 00 animating.
        /// </summary>
        public void OnCamPath01AnimStart()
        {
            if (_camPathMgr != null)
            {

                switch (_curEffectType)
                {
                    case EffectType.ST_CamDirectionWipeEffect:
                    case EffectType.ST_CamRadialBlurEffect:
                        break;
                    default:
                        _camPathMgr.StopCamAnim(_curCamPath00);
                        break;
                }
            }
            OnCamPath01Anim();
        }

        /// <summary>
        /// Picks and starts the effect component for the current type. Custom, 2D move and 2D fade
        /// keep the component set by their start method. Blur, and any unlisted type through
        /// default, uses CustomBlurEffect. Radial blur and wipe start the second path on camera 01
        /// right away instead of at the middle event.
        /// </summary>
        private void OnCamPath01Anim()
        {
            switch (_curEffectType)
            {
                case EffectType.ST_Custom:
                case EffectType.ST_2DMove:
                case EffectType.ST_2DFade:
                    break;

                default:
                case EffectType.ST_CamBlurEffect:
                    _effectCompl = Tools.GetOrAddComponent<CustomBlurEffect>(_effectCamCompl00.gameObject);
                    break;
                case EffectType.ST_CamRadialBlurEffect:

                    _effectCompl = Tools.GetOrAddComponent<CustomRadialBlurEffect>(_effectCamCompl00.gameObject);
                    if (_effectCompl != null)
                    {
                        if (_bMoveBack)
                        {
                            _camPathMgr.PlayCamAnim(_curCamPath00, _effectCamCompl01.gameObject, _bMoveBack, _curCamEffectPathOri00, null);
                        }
                        else
                        {
                            // Only the forward run passes an end callback; moving back, the second
                            // path ends without one.
                            _camPathMgr.PlayCamAnim(_curCamPath01, _effectCamCompl01.gameObject, _bMoveBack, _curCamEffectPathOri01, OnCamPath02AnimEnd);
                        }
                        ((CustomRadialBlurEffect)_effectCompl).TargetCam = _effectCamCompl01;
                        ((CustomRadialBlurEffect)_effectCompl).EffectDatakey = _effectDataKey;
                    }
                    break;
                case EffectType.ST_CamDirectionWipeEffect:
                    _effectCompl = Tools.GetOrAddComponent<CustomDirectionWipeEffect>(_effectCamCompl00.gameObject);

                    if (_effectCompl != null)
                    {
                        Quaternion rotate;
                        if (_bMoveBack)
                        {
                            _camPathMgr.PlayCamAnim(_curCamPath00, _effectCamCompl01.gameObject, _bMoveBack, _curCamEffectPathOri00, null);
                            // Rotation sampled at 0.9 of the path: from path 01 when moving back,
                            // otherwise from path 00.
                            rotate = _curCamPath01.GetPathRotation(0.9f, true);

                        }
                        else
                        {
                            _camPathMgr.PlayCamAnim(_curCamPath01, _effectCamCompl01.gameObject, _bMoveBack, _curCamEffectPathOri01, OnCamPath02AnimEnd);
                            rotate = _curCamPath00.GetPathRotation(0.9f, true);
                        }
                        ((CustomDirectionWipeEffect)_effectCompl).TargetCam = _effectCamCompl01;

                        // Angle in radians about the X axis taken from the quaternion. Identity
                        // gives atan2(0,1) = 0, a 90° X rotation (x = w ≈ 0.707) gives atan2(1,0)
                        // = π/2, and a pure Y rotation gives 0. The angle is negated when moving
                        // back.
                        float valueZ = Mathf.Atan2(2 * rotate.x * rotate.w - 2 * rotate.y * rotate.z, 1 - 2 * rotate.x * rotate.x - 2 * rotate.z * rotate.z);
                        if (_bMoveBack)
                        {
                            ((CustomDirectionWipeEffect)_effectCompl).SetMatDirection(-valueZ);
                        }
                        else
                        {
                            ((CustomDirectionWipeEffect)_effectCompl).SetMatDirection(valueZ);
                        }
                    }
                    break;
            }
            // 2D fade is excluded because StartTwoDFadeEffect hooks and plays its component
            // itself. Removing before adding keeps one subscription per handler.
            if (_effectCompl != null && _curEffectType != EffectType.ST_2DFade)
            {
                _effectCompl.OnEffectMiddle -= new EffectBase.EffectMiddleDelegate(OnEffectMiddle);
                _effectCompl.OnEffectMiddle += new EffectBase.EffectMiddleDelegate(OnEffectMiddle);
                _effectCompl.OnEffectComplete -= new EffectBase.EffectCompleteDelegate(OnEffectEnd);
                _effectCompl.OnEffectComplete += new EffectBase.EffectCompleteDelegate(OnEffectEnd);
                _effectCompl.Play(_bMoveBack);
            }
        }

        /// <summary>
        /// End callback of the forward second path; it does nothing when moving back.
        /// </summary>
        private void OnCamPath02AnimEnd()
        {
            //左右结束 回位
            if (_bMoveBack == false) OnCamPath02End();
        }


        private void OnCamPath02BackAnimEnd()
        {
            //左右回位结束 结束
            if (_bMoveBack) OnCamPath02End();
        }

        /// <summary>
        /// Final step: stops path 01, hides both cameras, clears _bPlaying and reports completion
        /// with 0. It is reached from the forward second-path end in radial blur and wipe, and from
        /// the complete event in the custom and 2D move starts.
        /// </summary>
        private void OnCamPath02End()
        {
            if (_camPathMgr != null) _camPathMgr.StopCamAnim(_curCamPath01);
            if (_effectCamCompl00 != null) _effectCamCompl00.gameObject.SetActive(false);
            if (_effectCamCompl01 != null) _effectCamCompl01.gameObject.SetActive(false);

            _bPlaying = false;

            if (OnTransitEfctCompletedListener != null) OnTransitEfctCompletedListener(0);
        }

        /// <summary>
        /// Handles the effect's complete event. It disables the component and returns camera 01 to
        /// the main camera's rect and field of view before the out listener runs. _bPlaying is left
        /// as it is.
        /// </summary>
        private void OnEffectEnd()
        {
            if (_effectCompl != null)
            {
                _effectCompl.enabled = false;
            }
            _effectCamCompl01.rect = Camera.main.rect;
            _effectCamCompl01.fieldOfView = Camera.main.fieldOfView;
            if (OnTransEffectOutListener != null) OnTransEffectOutListener();
        }
        /// <summary>
        /// Handles the effect's middle event once per transition. For every type except wipe,
        /// radial blur and 2D move, it starts the second path on camera 01 now. Wipe and radial
        /// blur have already started it in OnCamPath01Anim.
        /// </summary>
        private void OnEffectMiddle()
        {
            if (isPlayed )return;

            isPlayed = true;

            if (_camPathMgr != null)
            {

                switch (CurEffectType)
                {
                    case EffectType.ST_CamDirectionWipeEffect:
                    case EffectType.ST_CamRadialBlurEffect:
                    case EffectType.ST_2DMove:
                        break;
                    default:
                        if (_bMoveBack)
                            _camPathMgr.PlayCamAnim(_curCamPath00, _effectCamCompl01.gameObject, _bMoveBack, _curCamEffectPathOri00, null);
                        else
                            _camPathMgr.PlayCamAnim(_curCamPath01, _effectCamCompl01.gameObject, _bMoveBack, _curCamEffectPathOri01, null);
                        break;
                }
            }

            if (OnTransEffectMidListener != null) OnTransEffectMidListener();
        }
        #region PRIVATE_METHODS

        /// <summary>
        /// Returns the cached path for the key, or builds one: it instantiates the prefab, fills it
        /// from the file at the key combined with DefaultAssetBundleFolder, enables the speed list,
        /// disables the FOV list and caches the result. A failed creation caches null, so the next
        /// call with that key tries again.
        /// </summary>
        private CameraPath LoadCameraPath(string xmlPath)
        {
            CameraPath camPath = DicGet(_camPath, xmlPath);

            if (camPath == null)
            {
                camPath = CreateCameraPath();
                string p = Path.Combine(DefaultAssetBundleFolder, xmlPath);
                if (_camPathMgr != null) _camPathMgr.LoadCamPathByPath(p, camPath);
                if (camPath != null)
                {
                    camPath.speedList.listEnabled = true;
                    camPath.fovList.listEnabled = false;
                }
                DicAdd(_camPath, xmlPath, camPath);
            }
            return camPath;
        }

        /// <summary>
        /// Loads the CameraPath prefab from the asset bundle once and keeps it in _prefab. Each
        /// call then instantiates a new copy at the origin under this object. Returns null when the
        /// prefab is missing or has no CameraPath component.
        /// </summary>
        private CameraPath CreateCameraPath()
        {
            if (_prefab == null)
            {
                string abFilePath = DefaultAssetBundleFolder + ABPath;
                var ab = AssetBundleLoader.Instance.LoadAssetBundle(abFilePath);
                _prefab = AssetBundleLoader.Instance.LoadGObjFromAB(ab, "CameraPath", false);
            }
            if (_prefab != null)
            {
                GameObject go = Instantiate(_prefab, Vector3.zero, Quaternion.identity, this.transform);
                if (go.GetComponent<CameraPath>()!= null)
                {
                    return go.GetComponent<CameraPath>();
                }
            }
            return null;
        }


        /// <summary>
        /// Inserts or overwrites the entry, with the same effect as dic[key] = arg.
        /// </summary>
        private void DicAdd<T>(Dictionary<string, T> dic, string key, T arg)
        {
            if (dic.ContainsKey(key)) dic[key] = arg;
            else dic.Add(key, arg);
        }

        /// <summary>
        /// Returns default(T), which is null for the reference types used here, when the key is
        /// missing.
        /// </summary>
        private T DicGet<T>(Dictionary<string, T> dic, string key)
        {
            if (dic.ContainsKey(key))
            {
                return dic[key];
            }
            return default(T);
        }

        #endregion
    }
}
