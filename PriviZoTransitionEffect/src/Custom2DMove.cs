using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.TransitionEffect
{
    /// <summary>
    /// Moves the effect camera straight from the start view to the destination view within
    /// MoveTime, over the two pages' items; the middle is reported halfway.
    /// </summary>
    public class Custom2DMove : EffectBase
    {
        public float MoveTime = .7f;

        private float _timer = 0;
        private Vector3 _startPos;
        private Vector3 _destPos;
        private Vector3 _startRot;
        private Vector3 _destRot;
        private List<GameObject> _items = new List<GameObject>();

        public void SetItems(List<GameObject> items)
        {
            _items = items ?? new List<GameObject>();
        }

        public override void SetTrackTrans(Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot)
        {
            _startPos = startPos;
            _destPos = destPos;
            _startRot = startRot;
            _destRot = destRot;
        }

        public override void Play(bool back = false)
        {
            _timeStep = back ? Time.fixedDeltaTime * EffectManager.BackSpeedRate : Time.fixedDeltaTime;
            // The camera is shown before the base checks that this object is active.
            gameObject.SetActive(true);
            base.Play(back);
        }

        public override IEnumerator StartEffectAnim()
        {
            _timer = 0;
            _progress = 0;
            bool middle = false;
            while (_progress < 1f)
            {
                _timer += _timeStep;
                _progress = Mathf.Min(1f, _timer / MoveTime);
                transform.position = _startPos + (_destPos - _startPos) * _progress;
                transform.eulerAngles = _startRot + (_destRot - _startRot) * _progress;
                if (!middle && _progress >= 0.5f)
                {
                    middle = true;
                    if (OnEffectMiddle != null)
                    {
                        OnEffectMiddle();
                    }
                }
                yield return new WaitForFixedUpdate();
            }

            if (OnEffectComplete != null)
            {
                OnEffectComplete();
            }
            Release();
        }
    }
}
