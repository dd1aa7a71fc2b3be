/*
 * Picks a bounds source for a transform and returns a BoundsInfo with width, height, centre and
 * handle points. CalcScalePoints tries RectTransform, then Collider, then MeshFilter, then
 * MeshRenderer, taking the first one present; the first two build BoundsInfo from a BoxCollider,
 * while the mesh paths fill the struct by hand with eight points. GetScaleballPos then maps a
 * gizmo direction to one of the struct's named points, and GetTransformScale multiplies local
 * scales up the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ShapeComponent {
	/// <summary>
	/// TransformBox volume size calculate
	/// </summary>
	static class MeshHelper {

		/// <summary>
		/// 计算缩放点位置
		/// </summary>
		public static BoundsInfo CalcScalePoints(Transform trans) {
			// 如果是2d UI
			if (trans.GetComponent<RectTransform>() != null)
				return CalcScalePointsByRectTransform(trans);

			// 如果是视频，模型
			if (trans.GetComponent<Collider>() != null)
				return CalcScalePointsByCollider(trans);

			// Reached only when there is no Collider. Mesh bounds are in local space, so the
			// centre is moved into world space.
			if (trans.GetComponent<MeshFilter>() != null)
				return CalcScalePointsByMeshFilter(trans);

			// Only objects with neither a Collider nor a MeshFilter reach this.
			if (trans.GetComponent<MeshRenderer>() != null)
				return CalcScalePointsByMeshRender(trans);


			// Returned when none of the four components exists; all sizes and points stay at their
			// defaults.
			return new BoundsInfo() { empty = true };
		}
		/// <summary>
		/// Same order, but the rect and collider branches take rootTrans, whose parent's world
		/// scale sizes rect items.
		/// </summary>
		public static BoundsInfo CalcScalePoints(Transform trans, Transform rootTrans) {
			// 如果是2d UI
			if (trans.GetComponent<RectTransform>() != null)
				return CalcScalePointsByRectTransform(trans, rootTrans);

			// 如果是视频，模型
			if (trans.GetComponent<Collider>() != null)
				return CalcScalePointsByCollider(trans, rootTrans);

			if (trans.GetComponent<MeshFilter>() != null)
				return CalcScalePointsByMeshFilter(trans);

			if (trans.GetComponent<MeshRenderer>() != null)
				return CalcScalePointsByMeshRender(trans);

			return new BoundsInfo() { empty = true };
		}
		/// <summary>
		///  通过物体的宽度 高度 以镜像中心点为基准构造缩放控制点
		/// </summary>
		public static BoundsInfo CalcScalePointsByCollider(Transform trans, Transform rootTrans = null) {

			// BoundsInfo reads only a BoxCollider, so any other collider type yields an empty
			// result.
			return new BoundsInfo(trans, rootTrans);
		}

		/// <summary>
		/// 计算模型缩放控制点
		/// </summary>
		public static BoundsInfo CalcScalePointsByMeshFilter(Transform trans) {
			
			// Only width, height, centre and eight points are set; thick, forward, backward and
			// the named corner fields stay zero, so GetScaleballPos returns zero for this result.
			BoundsInfo roundPos = new BoundsInfo();

			// The object's world scale, including parent scale, is applied.
			var scale = trans.lossyScale;
			// Local mesh extents times lossyScale give world-sized width and height, which are
			// then laid along trans.right and trans.up.
			var _3dModel = trans.GetComponent<MeshFilter>().mesh;
			float _3dWidth = _3dModel.bounds.size.x * scale.x;
			roundPos.width = _3dWidth;

			float _3dHeight = _3dModel.bounds.size.y * scale.y;
			roundPos.height = _3dHeight;

			var _3dCenter = trans.TransformPoint(_3dModel.bounds.center);
			roundPos.center = _3dCenter;

			var _bounds = new Vector3[8];
			// Slot order matches the first eight of BoundsInfo: upper-left, up, upper-right, down,
			// lower-left, left, lower-right, right.
			_bounds[0] = _3dCenter + trans.up * _3dHeight / 2 - trans.right * (_3dWidth / 2);
			_bounds[1] = _3dCenter + trans.up * _3dHeight / 2;
			_bounds[2] = _3dCenter + trans.up * _3dHeight / 2 + trans.right * (_3dWidth / 2);
			_bounds[3] = _3dCenter - trans.up * _3dHeight / 2;
			_bounds[4] = _3dCenter - trans.up * _3dHeight / 2 - trans.right * (_3dWidth / 2);
			_bounds[5] = _3dCenter - trans.right * (_3dWidth / 2);
			_bounds[6] = _3dCenter - trans.up * _3dHeight / 2 + trans.right * (_3dWidth / 2);
			_bounds[7] = _3dCenter + trans.right * (_3dWidth / 2);

			roundPos.scaleballLocation = _bounds;
			return roundPos;
		}
		/// <summary>
		/// 计算模型缩放控制点
		/// </summary>
		public static BoundsInfo CalcScalePointsByMeshRender(Transform trans) {

			BoundsInfo roundPos = new BoundsInfo();

			// Renderer bounds are already a world-space axis-aligned box, so the size is not
			// scaled again; on a rotated object that box encloses the rotated mesh, yet the points
			// are still laid along trans.right and trans.up.
			var _3dModel = trans.GetComponent<Renderer>();
			float _3dWidth = _3dModel.bounds.size.x;
			roundPos.width = _3dWidth;

			float _3dHeight = _3dModel.bounds.size.y;
			roundPos.height = _3dHeight;

			var _3dCenter = _3dModel.bounds.center;
			roundPos.center = _3dCenter;

			var _bounds = new Vector3[8];
			_bounds[0] = _3dCenter + trans.up * _3dHeight / 2 - trans.right * (_3dWidth / 2);
			_bounds[1] = _3dCenter + trans.up * _3dHeight / 2;
			_bounds[2] = _3dCenter + trans.up * _3dHeight / 2 + trans.right * (_3dWidth / 2);
			_bounds[3] = _3dCenter - trans.up * _3dHeight / 2;
			_bounds[4] = _3dCenter - trans.up * _3dHeight / 2 - trans.right * (_3dWidth / 2);
			_bounds[5] = _3dCenter - trans.right * (_3dWidth / 2);
			_bounds[6] = _3dCenter - trans.up * _3dHeight / 2 + trans.right * (_3dWidth / 2);
			_bounds[7] = _3dCenter + trans.right * (_3dWidth / 2);


			roundPos.scaleballLocation = _bounds;
			return roundPos;
		}

		/// <summary>
		/// 以锚点为中心计算缩放控制点
		///  对于文本 图文这类无法用mesh描述宽高
		/// </summary>
		public static BoundsInfo CalcScalePointsByRectTransform(Transform trans)
		{
			// Passing trans as rootTrans makes the rect size use trans's own parent world scale.
			return new BoundsInfo(trans, trans,true);
		}
		/// <summary>
		///  以锚点为中心计算缩放控制点
		/// </summary>
		public static BoundsInfo CalcScalePointsByRectTransform(Transform trans, Transform rootTrans) {
			return new BoundsInfo(trans, rootTrans, true);
		}

		//遍历并结算出缩放
		public static Vector3 GetTransformScale(Transform trans) {
			// Recurses to the root and, unlike AppUtility.GetParentScale, includes trans's own
			// localScale. Example: local (2,1,1) under a root of (3,3,3) gives (6,3,3).
			if (trans.parent != null) {
				var curScale = trans.localScale;
				var parentScale = GetTransformScale(trans.parent);
				return new Vector3(curScale.x * parentScale.x, curScale.y * parentScale.y, curScale.z * parentScale.z);
			} else {
				return trans.localScale;
			}
		}

		private static Dictionary<string, ObjectKind> ObjKindMap = new Dictionary<string, ObjectKind> {
			{ "TagVideo", ObjectKind.Vedio },
			{ "Image", ObjectKind.Image },
			{ "Text", ObjectKind.Text },
			{ "Audio", ObjectKind.Audio },
		};

		/// <summary>
		/// 获得逆时针的控制点
		/// </summary>
		public static Vector3 GetScaleballPos(BoundsInfo boundsData, GizmoOpDirection direct)
		{
			// Reads the named fields, not scaleballLocation, so the 3D overrides of slots 0 and 2
			// in BoundsInfo do not affect it; any unlisted direction returns Vector3.zero.
			switch (direct)
			{
				case GizmoOpDirection.UpperLeft:
					return boundsData.left_up;
				case GizmoOpDirection.UpperCenter:
					return boundsData.up;
				case GizmoOpDirection.UpperRight:
					return boundsData.right_up;
				case GizmoOpDirection.LowerCenter:
					return boundsData.down;
				case GizmoOpDirection.LowerLeft:
					return boundsData.left_down;
				case GizmoOpDirection.MiddleLeft:
					return boundsData.left;
				case GizmoOpDirection.LowerRight:
					return boundsData.right_down;
				case GizmoOpDirection.MiddleRight:
					return boundsData.right;
				case GizmoOpDirection.MiddleForward:
					return boundsData.forward;
				case GizmoOpDirection.MiddleBackward:
					return boundsData.backward;
				default:
					return Vector3.zero;

			}
		}

	}
}
