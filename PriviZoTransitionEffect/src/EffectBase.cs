/*
 * Base component for screen transition effects, holding the main material, a progress value and
 * the middle and complete callbacks. Play starts the StartEffectAnim coroutine, which subclasses
 * override. Stop halts coroutines and calls Release, and Release clears the playing flag. _bPlay
 * keeps Play from restarting an effect that is still running.
 */
using System.Collections;
using UnityEngine;

namespace PriviZo.TransitionEffect
{
    public class EffectBase : MonoBehaviour
    {
        public Shader _effectShader;
        [SerializeField]
        protected Material _effectMt;
        protected float _progress;

        public float Progress
        {
            get
            {
                return _progress;
            }

            set
            {
                _progress = value;
            }
        }
        public virtual Material material
        {
            get
            {
                if (_effectMt == null)
                {
                    // Built on first access from _effectShader, and hidden and kept out of the
                    // saved scene.
                    _effectMt = new Material(_effectShader);
                    _effectMt.hideFlags = HideFlags.HideAndDontSave;
                }
                return _effectMt;
            }
        }

        /// <summary>
        /// Set by Play and cleared by Release; while it is true, Play ignores new requests.
        /// </summary>
        protected bool _bPlay = false;
        public EffectMiddleDelegate OnEffectMiddle;
        public EffectCompleteDelegate OnEffectComplete;

	    void Awake() 
	    {
		    if (!SystemInfo.supportsImageEffects) 
		    {
			    enabled = false;
			    return;
		    }
	    }
        public virtual void OnDisable()
        {
            if (_effectMt)
            {
                DestroyImmediate(_effectMt);
            }
        }

        /// <summary>
        /// Empty hook that subclasses can override to receive start and end positions and
        /// rotations.
        /// </summary>
        public virtual void SetTrackTrans(Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot)
        {

        }

        /// <summary>
        /// Step added to animation timers on each fixed step; CustomRadialBlurEffect sets it in
        /// Play before calling this base Play.
        /// </summary>
        protected float _timeStep;
        protected bool _playBack;

        public virtual void Play(bool back = false)
        {
            if (_bPlay || !gameObject.activeSelf)
            {
                return;
            }
            _playBack = back;
            _bPlay = true;
            enabled = true;
            // Stops any earlier animation before starting the new one.
            StopAllCoroutines();
            StartCoroutine(StartEffectAnim());
        }

        public virtual void Stop()
        {
            _progress = 0;
            // Stops the running effect animation, as Play does before starting a new one.
            StopAllCoroutines();
            // Only a playing effect is disabled and released.
            if (_bPlay)
            {
                enabled = false;
                Release();
            }
        }

        public virtual IEnumerator StartEffectAnim()
        {
            _progress = 0;

            if (_bPlay)
            {
                yield return null;
            }
        }

        public virtual void Release()
        {
            _bPlay = false;
        }

        public delegate void EffectMiddleDelegate();

        public delegate void EffectCompleteDelegate();
    }
}
