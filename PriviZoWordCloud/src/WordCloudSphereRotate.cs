/*
 * Spins its GameObject's transform at a constant rate about an axis while playing and not paused,
 * invoking onUpdateAnimation after each frame's rotation. Play copies axis, space and period from
 * WordCloudSpherePlayData and resets state; Pause, GoOn and Stop only toggle the two flags that
 * Update checks.
 */
using System;
using UnityEngine;

namespace PriviZo.WordCloud
{
    internal class WordCloudSphereRotate : MonoBehaviour
    {
        Transform _tran = null;

        bool _isPlaying = false;
        bool _isPause = false;

        Vector3 _rotateAxis = Vector3.zero;
        float _rotateAngle = 1f;
        Space _space;

        public Action onUpdateAnimation;

        void Update()
        {
            if(_isPlaying && !_isPause)
            {
                OnUpdateAnimation();
            }
        }

        public void Play(WordCloudSpherePlayData playData)
        {
            Stop();

            _tran = transform;
            _isPlaying = true;

            _rotateAxis = playData.rotateAixs;
            // Degrees per second for one full turn in time seconds: time 4 gives 90; a time of
            // zero or less counts as 1, giving 360.
            _rotateAngle = 360f / (playData.time <= 0 ? 1 : playData.time);
            _space = playData.space;
        }

        public void Stop()
        {
            _isPlaying = false;
            _isPause = false;
        }

        public void Pause()
        {
            if(_isPlaying)
            {
                _isPause = true;
            }
        }

        public void GoOn()
        {
            _isPlaying = true;
            _isPause = false;
        }

        public bool IsPlaying()
        {
            return _isPlaying && !_isPause;
        }

        public bool IsStop()
        {
            return !_isPlaying;
        }

        public bool IsPause()
        {
            return _isPlaying && _isPause;
        }

        void OnUpdateAnimation()
        {
            // Scaling by frame time keeps the turn rate per second independent of frame rate.
            _tran.Rotate(_rotateAxis, _rotateAngle * Time.deltaTime, _space);

            if (onUpdateAnimation != null)
            {
                onUpdateAnimation();
            }
        }
    }
}
