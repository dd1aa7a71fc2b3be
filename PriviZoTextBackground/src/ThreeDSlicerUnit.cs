/*
 * One part of the 3-by-3 slicer grid, changed in place by ThreeDSlicerContent. Stretching edits
 * the local scale and moving edits the local position, each by the given delta.
 */
using UnityEngine;

namespace PriviZo.TextBackground
{
	public class ThreeDSlicerUnit : MonoBehaviour
	{
		
		public void ScaleByHori(float xScaleDelta,float dir=1f)
        {
            Vector3 scale = transform.localScale;
            var pos = transform.localPosition;
            var posDelta=xScaleDelta;
            scale.x+=posDelta;
            transform.localScale = scale;
        }

        public void ScaleBoxByVer(float yScaleDelta, float dir = 1f)
        {
            Vector3 scale = transform.localScale;
            var pos = transform.localPosition;
            var scaleDelta = yScaleDelta;
            scale.y += yScaleDelta;
            transform.localScale = scale;
            var posDelta = scaleDelta * 0.5f;
            pos.y += posDelta * dir;
        }
        public void ScaleCylinderByVer(float yScaleDelta, float dir = 1f)
        {
            Vector3 scale = transform.localScale;
            var pos = transform.localPosition;
            var scaleDelta = yScaleDelta;
            // Side parts in the middle row get half of MiddleObj's vertical scale change; for
            // example, a delta of 4 adds 2 to the y scale.
            scale.y += yScaleDelta*0.5f;
            transform.localScale = scale;
            var posDelta = scaleDelta * 0.5f;
            pos.y += posDelta * dir;
        }

        public void MoveByHori(float xScaleDelta, float dir = 1f)
        {
            Vector3 pos = transform.localPosition;
            var posDelta = xScaleDelta;
            // Moves by half the delta, so parts moved in opposite directions end up a full delta
            // further apart; for example, delta 2 with dir -1 shifts x by -1.
            pos.x += posDelta * dir/2;
            transform.localPosition = pos;
        }
        public void MoveByVer(float yScaleDelta, float dir = 1f)
        {
            Vector3 pos = transform.localPosition;
            var posDelta = yScaleDelta;
            // Applies the same half-delta rule on the local y axis.
            pos.y += posDelta * dir/2;
            transform.localPosition = pos;
        }
    }
}
