/*
 * Pulses the object's scale between its scale at enable time and _scale times that scale, yoyoing
 * endlessly. OnDisable kills the tween, and its OnKill callback restores the original scale, so
 * enabling again never compounds the shrink.
 */
using DG.Tweening;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// LoopScale.cs
    /// </summary>
    public class LoopScale : MonoBehaviour
    {
        [SerializeField]
        private float  _scale = 0.5f;

        [SerializeField]
        private float  _scaleTime = 1f;

        [SerializeField]
        private Ease   _ease = Ease.InOutQuad;

        [SerializeField]
        private LoopType _loopType = LoopType.Yoyo;

        private Tweener _tweener;

        private void OnEnable()
        {
            var localScale = transform.localScale;
            // The target is relative to the captured scale: (2, 2, 2) with 0.5 tweens to (1, 1,
            // 1).
            _tweener = transform.DOScale(localScale * _scale, _scaleTime).SetEase(_ease)
                              .SetLoops(-1, _loopType)
                              .OnKill(() => transform.localScale = localScale);
        }

        private void OnDisable()
        {
            if (_tweener != null)
            {
                _tweener.Kill(true);
                _tweener = null;
            }
        }
    }
}
