/*
 * Provides one lazily created shared entry point that owns a persistent root GameObject carrying
 * an EffectManager, and forwards effect requests and queries to that manager. Initialize must run
 * first. It builds the root, attaches the manager, sets the manager's static asset bundle folder,
 * wires the manager's events to private handlers and then calls Init. Until then every start call
 * does nothing and IsPlaying reports false. Events raised by the manager pass through the private
 * handlers to public listener fields that callers assign.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace PriviZo.TransitionEffect
{
    public class TransitionEffectComponent
    {
        static TransitionEffectComponent _instance = null;
        public static TransitionEffectComponent Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new TransitionEffectComponent();
                return _instance;
            }
        }

        /// <summary>
        /// Root object holding the EffectManager; it is created by Initialize and kept alive across
        /// scene loads.
        /// </summary>
        public GameObject _rootGObj = null;

        public int MainCamCullingMask
        {
            get;
            set;
        }

        EffectManager _effectMgr = null;
        public EffectManager EffectMgr
        {
            get
            {
                return _effectMgr;
            }
        }

        /// <summary>
        /// Optional callbacks assigned by callers; each is invoked only when non-null, so leaving
        /// one unset simply skips that notification.
        /// </summary>
        public UnityAction OnTransitEffectEndListener;

        public UnityAction OnTransEffectMidListener;

        public UnityAction OnTransitEffectStartListener;

        public UnityAction<Camera> OnTransEffectPathStartListener;

        public UnityAction<float> OnTransitEfctCompletedListener;

        public UnityAction OnTransitExitListener;

        /// <summary>
        /// assetbundlePath goes into a static field of EffectManager, so it applies to that type as
        /// a whole rather than to this one manager instance.
        /// </summary>
        public void Initialize(string assetbundlePath)
        {
            string transitionEffectName = "TransitionEffect";
            // An existing root is reused, so repeated calls do not create a second persistent
            // object; DontDestroyOnLoad keeps it across scene changes.
            if (_rootGObj == null)
            {
                _rootGObj = new GameObject(transitionEffectName);
                GameObject.DontDestroyOnLoad(_rootGObj);
            }

            if (_rootGObj != null)
            {
                _effectMgr = _rootGObj.AddComponent<EffectManager>();
                EffectManager.DefaultAssetBundleFolder = assetbundlePath;

                // Each handler is removed before it is added, so a handler already subscribed on
                // this manager is not registered a second time.
                _effectMgr.OnTransEffectInListener -= OnTransitEffectStart;
                _effectMgr.OnTransEffectInListener += OnTransitEffectStart;
                _effectMgr.OnTransEffectOutListener -= OnTransitEffectEnd;
                _effectMgr.OnTransEffectOutListener += OnTransitEffectEnd;
                _effectMgr.OnTransEffectMidListener -= OnTransitEffectMid;
                _effectMgr.OnTransEffectMidListener += OnTransitEffectMid;

                _effectMgr.OnTransitEfctCompletedListener -= OnTransitEffectComplete;
                _effectMgr.OnTransitEfctCompletedListener += OnTransitEffectComplete;
                _effectMgr.OnTransEffectPathStart -= OnTransitionPathStart;
                _effectMgr.OnTransEffectPathStart += OnTransitionPathStart;

                // Init runs after every handler is attached, so any event the manager raises
                // during Init already reaches the listeners.
                _effectMgr.Init(_rootGObj);
            }
        }

        /// <summary>
        /// Unity defers GameObject.Destroy to the end of the frame, so the manager can still run
        /// its own Destroy right after; neither reference is cleared here.
        /// </summary>
        public void Destroy()
        {
            GameObject.Destroy(_rootGObj);
            if (_effectMgr != null)
            {
                _effectMgr.Destroy();
            }
        }

        public void Exit()
        {
            if (_effectMgr != null)
            {
                // The flag is read before StopEffect so the exit listener fires only when an
                // effect was playing at the moment Exit was called.
                bool isPlaying = _effectMgr.bPlaying;
                _effectMgr.StopEffect();
                if (isPlaying && OnTransitExitListener != null)
                {
                    OnTransitExitListener();
                }
            }
        }

        /// <summary>
        /// This and the other start methods forward to the manager and silently do nothing before
        /// Initialize has created it.
        /// </summary>
        public void StartEffect<T>(Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot, bool bMoveBack = false) where T : EffectBase
        {
            if (_effectMgr != null)
            {
                _effectMgr.StartEffect<T>(startPos, destPos, startRot, destRot, bMoveBack);
            }
        }

        public void StartEffect(EffectType effectType, Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot, string pathXml1, string pathXml2, string effectDataKey, bool bMoveBack = false)
        {
            if (_effectMgr != null)
            {
                _effectMgr.StartEffect(effectType, startPos, destPos, startRot, destRot, pathXml1, pathXml2, effectDataKey, bMoveBack);
            }
        }

        public void StartTwoDMoveEffect(Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot, List<GameObject> items, bool bMoveBack = false)
        {
            if (_effectMgr != null)
            {
                _effectMgr.Start2DMoveEffect(startPos, destPos, startRot, destRot, items, bMoveBack);
            }
        }
        public void StartTwoDFadeEffect(Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot, string pathXml1, string pathXml2, string effectDataKey, List<GameObject> items, bool bMoveBack = false)
        {
            if (_effectMgr != null)
            {
                _effectMgr.StartTwoDFadeEffect(startPos, destPos, startRot, destRot, pathXml1, pathXml2, effectDataKey, items, bMoveBack);
            }
        }

        /// <summary>
        /// Returns false before Initialize, otherwise the manager's bPlaying flag.
        /// </summary>
        public bool IsPlaying()
        {
            bool ret = false;
            if (_effectMgr != null)
            {
                ret = _effectMgr.bPlaying;
            }
            return ret;
        }

        /// <summary>
        /// Wired to the manager's OnTransEffectInListener, so the manager's "in" event reaches
        /// callers as the start listener.
        /// </summary>
        private void OnTransitEffectStart()
        {
            if (OnTransitEffectStartListener != null)
            {
                OnTransitEffectStartListener();
            }
        }

        /// <summary>
        /// Wired to OnTransEffectOutListener, so the manager's "out" event reaches callers as the
        /// end listener.
        /// </summary>
        private void OnTransitEffectEnd()
        {
            if (OnTransitEffectEndListener != null)
            {
                OnTransitEffectEndListener();
            }
        }

        /// <summary>
        /// Passes the manager's float argument to the completed listener unchanged.
        /// </summary>
        private void OnTransitEffectComplete(float time)
        {
            if (OnTransitEfctCompletedListener != null)
            {
                OnTransitEfctCompletedListener(time);
            }
        }

        private void OnTransitEffectMid()
        {
            if (OnTransEffectMidListener != null)
            {
                OnTransEffectMidListener();
            }
        }

        /// <summary>
        /// Hands the Camera supplied by the manager's path-start event to the caller's listener.
        /// </summary>
        private void OnTransitionPathStart(Camera cam)
        {
            if (OnTransEffectPathStartListener != null)
            {
                OnTransEffectPathStartListener(cam);
            }
        }
    }

}

/// <summary>
/// Declared outside the namespace, so code can use it without importing PriviZo.TransitionEffect.
/// The values are set explicitly, so integer casts depend on these numbers rather than on
/// declaration order.
/// </summary>
public enum EffectType
{
    ST_NONE = -1,

    ST_CamBlurEffect = 6,
    ST_CamDirectionWipeEffect = 7,
    ST_CamRadialBlurEffect = 8,

    ST_Custom = 9,
    ST_2DMove = 10,
    ST_2DFade = 11,
}
