using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Keeps this panel on the target panel's corner: its top-left corner on the target's (Left) or
    /// its top-right corner on the target's (Right).
    /// </summary>
    public class CalcCornerPos : MonoBehaviour
    {
        public LeftRight LeftRight = LeftRight.Left;
        public RectTransform Target;

        private readonly Vector3[] _targetCorners = new Vector3[4];
        private readonly Vector3[] _selfCorners = new Vector3[4];

        private void LateUpdate()
        {
            RectTransform self = transform as RectTransform;
            if (Target == null || self == null)
                return;
            Target.GetWorldCorners(_targetCorners);
            self.GetWorldCorners(_selfCorners);
            // Corners run bottom-left, top-left, top-right, bottom-right.
            Vector3 anchor = LeftRight == LeftRight.Left ? _targetCorners[1] : _targetCorners[2];
            Vector3 own = LeftRight == LeftRight.Left ? _selfCorners[1] : _selfCorners[2];
            self.position += anchor - own;
        }
    }
}
