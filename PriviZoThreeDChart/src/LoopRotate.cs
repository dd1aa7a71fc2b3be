/*
 * Spins the object with an endless DOTween local rotation toward _rotateAngle, by default one and
 * a half turns about Y per cycle; FastBeyond360 lets the tween pass 360 degrees, and Incremental
 * loops carry on from each cycle's end. Killing the tween in OnDisable restores the rotation
 * captured at enable time, so each enable starts from the same pose.
 */
using DG.Tweening;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// LoopRotate.cs
    /// </summary>
    public class LoopRotate : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _rotateAngle   = new Vector3(0, 360 * 1.5f, 0);

        [SerializeField]
        private float   _rotateTime    = 1;

        [SerializeField]
        private Ease    _ease = Ease.InOutQuad;

        [SerializeField]
        private RotateMode _rotateMode = RotateMode.FastBeyond360;

        [SerializeField]
        private LoopType _loopType     = LoopType.Incremental;

        private Tweener  _tweener;

        private void OnEnable()
        {
            var localRoate = transform.localRotation.eulerAngles;
            _tweener = transform.DOLocalRotate(_rotateAngle, _rotateTime, _rotateMode).SetEase(_ease)
                              .SetLoops(-1, _loopType)
                              .OnKill(() => transform.localRotation = Quaternion.Euler(localRoate));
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
