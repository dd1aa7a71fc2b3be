/*
 * Holds a box's size, centre and the world positions of ten handle points, derived from a
 * BoxCollider on a transform. For rect items, width and height come from the RectTransform rect
 * scaled by the item's local scale and the root's parent world scale, with zero thickness;
 * otherwise they come from the collider size times world scale. Without a BoxCollider all values
 * are zero and empty is true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ShapeComponent {
	public struct BoundsInfo {
		public Vector3[] scaleballLocation;
		public float width;
		public float height;
		public float thick;
		public Vector3 forward;
		public Vector3 backward;
		public Vector3 right;
		public Vector3 left;
		public Vector3 up;
		public Vector3 down;
		public Vector3 left_up;
		public Vector3 left_down;
		public Vector3 right_up;
		public Vector3 right_down;
		public Vector3 center;
		public bool empty;

		/// <summary>
		/// 锚点是 top-left 时， trans的offset是transBox的offset
		/// </summary>
		/// <param name="trans"></param>
		/// <param name="isRect"></param>
		public BoundsInfo(Transform trans, Transform rootTrans = null, bool isRect = false) {
			var boxCollider = trans.GetComponent<BoxCollider>();
			scaleballLocation = new Vector3[10];

			if (boxCollider != null) {
				if (isRect) {
					var rectTransform = trans.GetComponent<RectTransform>();
					// rootTrans must be non-null and have a parent on this path.
					this.width = rectTransform.rect.width * trans.localScale.x * rootTrans.parent.lossyScale.x;
					this.height = rectTransform.rect.height * trans.localScale.y * rootTrans.parent.lossyScale.y;
					this.thick = 0;
				} else {
					this.width = boxCollider.size.x * trans.lossyScale.x;
					this.height = boxCollider.size.y * trans.lossyScale.y;
					this.thick = boxCollider.size.z * trans.lossyScale.z;
				}
				this.center = boxCollider.bounds.center;
				// Points are offset along the transform's own axes from the collider's world
				// centre. Example: width 2 and height 1 put left_up at center - right*1 + up*0.5.
				this.scaleballLocation[0] = left_up = center - trans.right * width / 2 + trans.up * height / 2;
				this.scaleballLocation[1] = up = center + trans.up * height / 2;
				this.scaleballLocation[2] = right_up = center + trans.right * width / 2 + trans.up * height / 2;
				this.scaleballLocation[3] = down = center - trans.up * height / 2;
				this.scaleballLocation[4] = left_down = center - trans.right * width / 2 - trans.up * height / 2;
				this.scaleballLocation[5] = left = center - trans.right * width / 2;
				this.scaleballLocation[6] = right_down = center + trans.right * width / 2 - trans.up * height / 2;
				this.scaleballLocation[7] = right = center + trans.right * width / 2;
				this.scaleballLocation[8] = forward = center + trans.forward * thick / 2;
				this.scaleballLocation[9] = backward = center - trans.forward * thick / 2;

				// For 3D boxes, slots 0 and 2 are replaced by the forward and backward points; the
				// named corner fields keep their corner values.
				if (!isRect) {
					scaleballLocation[0] = scaleballLocation[8];
					scaleballLocation[2] = scaleballLocation[9];
				}

				this.empty = false;
			} else {
				// scaleballLocation stays as ten zero vectors here.
				this.width = this.height = this.thick = 0;
				this.center = backward = forward = up = down = right = left = right_up = right_down = left_up = left_down = Vector3.zero;
				empty = true;
			}
		}
	}
}
