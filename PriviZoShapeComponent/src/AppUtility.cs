/*
 * Static helpers for hierarchy lookups, camera-plane geometry, accumulated scale and pointer hit
 * tests. FindDeepChild searches a hierarchy depth-first, GetCorners builds a view rectangle at a
 * given distance, and GetParentScale multiplies ancestor scales. Pointer checks come in two forms:
 * IsHoverUI raycasts through the current EventSystem and looks for a hit on the UI layer, while
 * CheckMouseIsInPPTItem projects a RectTransform's corners to screen space and hands them to
 * PointInQuadrangle, which compares triangle areas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace PriviZo.ShapeComponent {
	/// <summary>
	/// utility function container
	/// </summary>
	class AppUtility {
		public static Transform FindDeepChild(GameObject _target, string _childName, bool includeInactive = true) {
			Transform resultTrs = null;
			// Transform.Find checks direct children (or a slash path) first; only on a miss does
			// the loop recurse, returning the first match in depth-first child order, or null when
			// nothing matches.
			resultTrs = _target.transform.Find(_childName);
			if (resultTrs == null) {
				var _curChild = _target.transform;
				var cnt = _curChild.childCount;
				for (int i = 0; i < cnt; i++) {
					var trans = _curChild.GetChild(i);
					// The includeInactive filter only stops descent into inactive children; an
					// inactive direct child can still be returned by Find above.
					if (includeInactive || trans.gameObject.activeSelf) {
						resultTrs = FindDeepChild(trans.gameObject, _childName, includeInactive);
						if (resultTrs != null)
							return resultTrs;
					}
				}
			}
			return resultTrs;
		}

		/// <summary>
		/// Calculate four corners of camera view in world space for a plane on a specified 'distance'
		/// </summary>
		/// The returned positions are in this order:
		/// 
		/// [0] upper left         [1] upper right
		/// [2] lower left         [3] lower right
		///  
		public static Vector3[] GetCorners(Camera theCamera, float distance) {
			var corners = new Vector3[4];
			float halfFOV = (theCamera.fieldOfView * 0.5f) * Mathf.Deg2Rad;
			float aspect = theCamera.aspect;

			// height and width are half-extents from the plane centre. Example: fieldOfView 60 and
			// distance 10 give tan(30°)≈0.577, so height≈5.77; with aspect 16/9, width≈10.26, so
			// the plane spans about 20.5 by 11.5.
			float height = distance * Mathf.Tan(halfFOV);
			float width = height * aspect;

			var camTransform = theCamera.transform;

			corners[0] = camTransform.position - camTransform.right * width; // left
			corners[0] += camTransform.up * height;                         // up
			corners[0] += camTransform.forward * distance;                   // center

			corners[1] = camTransform.position + camTransform.right * width; //right
			corners[1] += camTransform.up * height;                         //  up
			corners[1] += camTransform.forward * distance;                   //center

			corners[2] = camTransform.position - camTransform.right * width; // left
			corners[2] -= camTransform.up * height;                         // down
			corners[2] += camTransform.forward * distance;                   //  center

			corners[3] = camTransform.position + camTransform.right * width; // right
			corners[3] -= camTransform.up * height;                   // down
			corners[3] += camTransform.forward * distance;             // center

			return corners;
		}

		/// <summary>
		/// Multiplies the localScale of every ancestor, excluding t's own, component by component
		/// and ignoring rotation. Example: a parent (2,2,2) under a grandparent (0.5,1,1) yields
		/// (1,2,2).
		/// </summary>
		public static Vector3 GetParentScale(Transform t) {
			var scale = Vector3.one;
			while (t.parent != null) {
				t = t.parent;
				scale.x *= t.localScale.x;
				scale.y *= t.localScale.y;
				scale.z *= t.localScale.z;
			}
			return scale;
		}
		
		/// <summary>
		/// 鼠标是否在Item上
		/// </summary>
		/// <returns></returns>
		public static bool IsHoverUI() {
			//检查鼠标是否在某一项上
			List<RaycastResult> tRaycastResults = GetPointerOverUIObject();
			bool result = false;
			for (int i = 0; i < tRaycastResults.Count; i++) {
				// Any hit whose GameObject is on the layer named UI counts; hits on other layers
				// are ignored.
				if (tRaycastResults[i].gameObject.layer == LayerMask.NameToLayer("UI")) {
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// 获得鼠标悬浮的Item
		/// </summary>
		/// <returns></returns>
		public static List<RaycastResult> GetPointerOverUIObject() {
			//获取当前事件系统的指针的位置，返回屏幕位置
			PointerEventData tEventData = new PointerEventData(EventSystem.current) {
				position = new Vector2(Input.mousePosition.x, Input.mousePosition.y)
			};

			//检查鼠标下面有没有东西，按照平面遍历
			List<RaycastResult> tRaycastResults = new List<RaycastResult>();
			// Results come back in the EventSystem's raycast sort order; an empty list means
			// nothing is under the pointer.
			EventSystem.current.RaycastAll(tEventData, tRaycastResults);
			return tRaycastResults;
		}
		
		/// <summary>
		/// 判断鼠标是否在Item（结果会优于IsHoverUI，因为它跳过了碰撞体的检查）
		/// </summary>
		/// <param name="itemRect"></param>
		/// <returns></returns>
		public static bool CheckMouseIsInPPTItem(RectTransform itemRect, Vector2 mousePos) {
			// GetWorldCorners fills four world-space corners; each is projected with Camera.main,
			// so mousePos must be in that same screen space.
			Vector3[] pos = new Vector3[4];
			itemRect.GetWorldCorners(pos);
			//矩形的四个点的世界坐标值  依次是 左下、左上、右上、右下，转化成屏幕点
			var a = RectTransformUtility.WorldToScreenPoint(Camera.main, pos[0]);
			var b = RectTransformUtility.WorldToScreenPoint(Camera.main, pos[1]);
			var c = RectTransformUtility.WorldToScreenPoint(Camera.main, pos[2]);
			var d = RectTransformUtility.WorldToScreenPoint(Camera.main, pos[3]);
			return PointInQuadrangle(a, b, c, d, mousePos);
		}

		/// <summary>
		/// 检查鼠标下面有没有东西--使用的是四边形的面积与三角形的面积做比较
		/// 因为矩形不规则，但是总能构成四边形，就遍历四边形各个顶点，如果顶点在四边形内这求出的面积和是相等的
		/// 当顶点在外部时候，会明显的值大于内部
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <param name="c"></param>
		/// <param name="d"></param>
		/// <param name="p"></param>
		/// <returns></returns>
		public static bool PointInQuadrangle(Vector2 a, Vector2 b, Vector2 c, Vector2 d, Vector2 p) {
			// A point inside the quad splits it into four triangles whose areas sum to the quad's
			// area; outside, the sum grows. Example: unit square a(0,0) b(0,1) c(1,1) d(1,0):
			// p(0.5,0.5) gives 4×0.25=1, equal to area 1, so true; p(2,0.5) gives
			// 1+0.25+0.5+0.25=2, so false.
			double areaABCD = triangleArea(a, b, p) + triangleArea(b, c, p) + triangleArea(c, d, p) + triangleArea(d, a, p);
			double areaWall = triangleArea(a, b, c) + triangleArea(c, d, a);
			//面积不相等则面积重复，即判定为在多边形外。
			double tolerance = Math.Max(areaWall * 1e-4, 1e-3);
			if (Math.Abs(areaABCD - areaWall) > tolerance) {
				return false;
			}
			return true;
		}

		//计算面积
		static double triangleArea(Vector2 a, Vector2 b, Vector2 c) {
			// Shoelace formula: half the absolute cross product, so vertex order does not change
			// the result.
			return Math.Abs((a.x * b.y + b.x * c.y + c.x * a.y - b.x * a.y - c.x * b.y - a.x * c.y) / 2);
		}
	}
}
