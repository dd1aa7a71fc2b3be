/*
 * Static helpers for UI raycasts at a screen point, camera view-plane corners at a given distance,
 * reflective field copying, and converting a RectTransform's corners to screen space. The raycast
 * helpers build a PointerEventData at a screen position and let the current EventSystem collect
 * every UI hit. GetCorners and GetCornersScreenPos compute geometry directly from the transforms
 * they receive, and no helper keeps state between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SylaTec
{
    public class Tools
    {
        public static List<RaycastResult> GetPointerOverUIObject() //检测鼠标是否在UI物体上
        {
            // Requires a non-null EventSystem.current; the mouse position is reduced to its x and
            // y.
            var eventData = new PointerEventData(EventSystem.current);
            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            var results = new List<RaycastResult>();
            // An empty list means no UI raycaster hit anything at that point.
            EventSystem.current.RaycastAll(eventData, results);
            return results;
        }
        
        /// <summary>
        /// Same as the overload above, but at a screen position supplied by the caller.
        /// </summary>
        public static List<RaycastResult> GetPointerOverUIObject(Vector2 pos) //检测鼠标是否在UI物体上
        {
            var eventData = new PointerEventData(EventSystem.current);
            eventData.position = pos;
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            return results;
        }
        
        public static Vector3[] GetCorners(Transform transCamera, float fieldOfView, float aspect, float distance)
        {
            var corners = new Vector3[4];

            // Half the vertical field of view in radians; e.g. 60 degrees gives 30 degrees, about
            // 0.5236 rad.
            var halfFOV = (fieldOfView * 0.5f) * Mathf.Deg2Rad;

            // Half-height and half-width of the view plane at distance; e.g. fov 60, distance 10,
            // aspect 16/9 give height = 10·tan(30°) ≈ 5.77 and width ≈ 10.26.
            var height = distance * Mathf.Tan(halfFOV);
            var width = height * aspect;

            // Each corner starts at the camera position, is shifted sideways by width and up or
            // down by height, then pushed forward by distance; the order is top-left, top-right,
            // bottom-left, bottom-right.
            var tran = transCamera;

            //Top Left
            corners[0] = tran.position - (tran.right * width);
            corners[0] += tran.up * height;
            corners[0] += tran.forward * distance;

            //top Right
            corners[1] = tran.position + (tran.right * width);
            corners[1] += tran.up * height;
            corners[1] += tran.forward * distance;

            //Bottom Left
            corners[2] = tran.position - (tran.right * width);
            corners[2] -= tran.up * height;
            corners[2] += tran.forward * distance;

            //Bottom Right
            corners[3] = tran.position + (tran.right * width);
            corners[3] -= tran.up * height;
            corners[3] += tran.forward * distance;

            return corners;
        }
        
        /// <summary>
        /// Copies every non-constant field of T, public or non-public, instance or static, from
        /// from into to via reflection; if either argument is null, to is returned untouched.
        /// </summary>
        public static T CopyField<T>(T from, T to) where T : new()
        {
            if (from != null && to != null)
            {
                var fieldInfos = typeof(T).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static);
                // Boxing lets SetValue write into a value-type T as well; for a reference type it
                // is the same object.
                object boxed = to;
                for (int i = 0; i < fieldInfos.Length; i++)
                {
                    // Const fields cannot be set, so they are skipped.
                    if (fieldInfos[i].IsLiteral) continue;
                    fieldInfos[i].SetValue(boxed, fieldInfos[i].GetValue(from));
                }
                // For a struct T, only this returned copy holds the new values; the caller's
                // original variable is unchanged.
                to = (T)boxed;
            }
            return to;
        }

        /// <summary>
        /// 获取精确到像素点的四个比较重要的角，小于等于4个角被填充
        /// </summary>
        /// <param name="cornersIndex">数选0123对应左下左上右上右下，</param>
        public static Vector3[] GetCornersScreenPos(RectTransform rect, Camera camera, params int[] cornersIndex)
        {
            var worldCorners = new Vector3[4];
            // A null or destroyed rect returns null.
            if (rect)
            {
                rect.GetWorldCorners(worldCorners);
            }
            else
            {
                return null;
            }

            // An empty index list also returns null rather than an empty array.
            if (cornersIndex.Length == 0)
            {
                return null;
            }

            var result = new Vector3[cornersIndex.Length];
            for (var i = 0; i < cornersIndex.Length; i++)
            {
                // Out-of-range indices are clamped, e.g. 5 reads corner 3 and -1 reads corner 0;
                // GetWorldCorners orders them bottom-left, top-left, top-right, bottom-right.
                var cornerIndex = Mathf.Clamp(cornersIndex[i], 0, 3);
                // x and y are in pixels, and z is the distance in world units in front of the
                // camera.
                var corner = camera.WorldToScreenPoint(worldCorners[cornerIndex]);
                result[i] = corner;
            }
            
            return result;
        }
    }
}
