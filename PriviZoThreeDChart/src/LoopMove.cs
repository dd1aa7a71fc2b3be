/*
 * Moves the object back and forth between the local position it has when enabled and that position
 * plus _moveOffset, without end. Disabling kills the tween, and its OnKill callback puts the
 * object back at the start, so the next enable measures from the same origin.
 */
using DG.Tweening;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// LoopMove.cs
    /// </summary>
    public class LoopMove : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _moveOffset = Vector3.up;

        [SerializeField]
        private float _moveTime     = 1f;

        [SerializeField]
        private Ease _ease = Ease.OutQuad;

        [SerializeField]
        private LoopType _loopType = LoopType.Yoyo;
        
        private Tweener _tweener;

        private void OnEnable()
        {
            var originLocalPos = transform.localPosition;
            // A loop count of -1 makes DOTween repeat the tween forever.
            _tweener = transform.DOLocalMove(originLocalPos + _moveOffset, _moveTime).SetEase(_ease)
                              .SetLoops(-1, _loopType)
                              .OnKill(() => transform.localPosition = originLocalPos);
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
