/*
 * Keeps a BoxCollider's size equal to the RectTransform's sizeDelta, checking in Awake and every
 * Update and writing only when the size has changed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ShapeComponent {
	/// <summary>
	/// 对视频类元素自动调整colldier的大小
	/// </summary>
	internal class ItemBounds : MonoBehaviour {
		/// <summary>
		/// Starts at (-1,-1,0), so the first check normally differs from sizeDelta and writes the
		/// collider.
		/// </summary>
		private Vector3 _lastsize = Vector2.one * -1;
		private Vector3 _lastScale = Vector3.one * -1;
		private BoxCollider _boxCollider;
		private RectTransform _rectTrans;
		private bool is2DTrans = true;

		public Vector3 size {
			get { return _lastsize; }
		}

		public BoxCollider colldier {
			get { return _boxCollider; }
		}
		private void Awake() {
			_boxCollider = GetComponent<BoxCollider>();
			_rectTrans = GetComponent<RectTransform>();
			Update();
		}
		public void Caculate() {
			Update();
		}
		public void Update() {
			if (is2DTrans)
				AdjustBoxCollider();
			else
				Adjust3DBoxCollider();
		}

		private void AdjustBoxCollider() {
			// An item without a rect (a 3D chart) sizes its collider itself.
			if (_boxCollider == null || _rectTrans == null)
				return;
			// sizeDelta converts to a Vector3 with z 0, so the collider gets zero depth.
			Vector3 scale = _rectTrans.sizeDelta;

			if (_lastsize != scale) {
				_boxCollider.size = scale;
				_lastsize = scale;
			}
		}

		private void Adjust3DBoxCollider() {
		}
	}
}
