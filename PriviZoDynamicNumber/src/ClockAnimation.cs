/*
 * Drives the flip of one digit. SetData stores the transform to turn, the duration and a column
 * index. Play then rotates that transform to -180 degrees on its local X axis with a bouncing
 * ease. When the tween ends, Play clears it and raises onOver with the same index, so the owner
 * can remove the digit. Pause, Resume and Stop act only on the live tween and do nothing when none
 * exists.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.DynamicNumber
{
    /// <summary>
    /// 单段动画
    /// </summary>
    internal class ClockAnimation
    {
        /// <summary>
        /// Listeners receive the finished animation and the index that was passed to SetData.
        /// </summary>
        public class AnimationOverEvent : UnityEvent<ClockAnimation, int> { }

        public AnimationOverEvent onOver {
            get {
                return _onOver;
            }
            set {
                _onOver = value;
            }
        }

        public Transform animationTran {
            get {
                return _animationTran;
            }
            set {
                _animationTran = value;
            }
        }

        private Tweener _tweener = null;

        private Transform _animationTran = null;

        private float _time = 0;

        private int _index = 0;

        /// <summary>
        /// 设置动画数据
        /// </summary>
        public void SetData(Transform animationTran, float time,int index)
        {
            this._animationTran = animationTran;
            this._time = time;
            this._index = index;
        }

        /// <summary>
        /// 开始播放
        /// </summary>
        public void Play()
        {
            Stop();
            // SetData must run first, because this reads _animationTran and _time. Calling Stop
            // first kills any earlier tween, so two tweens never turn the same transform. The
            // target rotation is absolute, so a transform already at -180 has nothing left to
            // turn.
            _tweener = _animationTran.transform.DOLocalRotate(new Vector3(-180, 0, 0),_time).SetEase(Ease.OutBounce).OnComplete(()=> {
                _tweener = null;
                _onOver.Invoke(this, _index);
            });
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            if (_tweener != null && _tweener.IsPlaying())
            {
                _tweener.Pause();
            }
        }

        /// <summary>
        /// 继续
        /// </summary>
        public void Resume()
        {
            if (_tweener != null && !_tweener.IsPlaying())
            {
                // The guard has already shown that the tween is paused, so toggling the pause
                // resumes it.
                _tweener.TogglePause();
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // Kill does not run OnComplete, so a stopped animation never raises onOver.
            Pause();
            if (_tweener != null)
            {
                _tweener.Kill();
                _tweener = null;
            }
        }

        private AnimationOverEvent _onOver = new AnimationOverEvent();
    }
}
