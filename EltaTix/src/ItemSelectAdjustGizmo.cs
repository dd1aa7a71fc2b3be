/*
 * Keeps a flat gizmo object sized and placed over the selected item every frame. SetItemTran
 * stores the item, the single-item list used for 2D bounds, and the main camera, and Update then
 * runs AdjustGizmo while an item is set. The size comes from the item's 2D gizmo bounds in screen
 * pixels, converted to world units at the depth of the bounds point picked by the projection loop.
 */
using BasicOperation;
using AppUtility = PriviZo.ShapeComponent.AppUtility;
using UnityEngine;
using System.Collections.Generic;

namespace EltaTix
{
    class ItemSelectAdjustGizmo : MonoBehaviour
    {
        Transform _tran;
        Transform _thisTran;
        Camera _camera;

        private List<GameObject> _textObjs = new List<GameObject>();

        private void Start()
        {
            _thisTran = this.transform;
        }

        /// <summary>
        /// Transform
        /// </summary>
        public void SetItemTran(Transform tran)
        {
            _tran = tran;

            // The list is rebuilt rather than appended to, so it holds at most the current item.
            _textObjs.Clear();
            if (_tran != null)
            {
                _textObjs.Add(_tran.gameObject);
            }

            _camera = SylaTec.CameraManager.MainCamera;
        }

        private void Update()
        {
            if (_tran != null)
            {
                AdjustGizmo();
            }
        }

        /// <summary>
        /// 当选择一个摆件时，调整gizmo到和摆件一样大，大到刚好可以紧贴摆件
        /// </summary>
        private void AdjustGizmo()
        {
            Vector3[] points = BoundsManager.Instance.GetGObjPointsPos(_tran.gameObject);
            int maxIndex = 0;
            float maxMag = float.MinValue;
            Vector3 camForward = _camera.transform.forward;
            Vector3 camCenter = _camera.transform.position;
            // Keeps the index of the bounds point with the largest distance to its projection
            // along the camera's forward direction.
            for (int i = 0; i < points.Length; i++)
            {
                Vector3 projectionPos = MathfHelper.CalPlaneLineIntersectPoint(camForward, camCenter, camForward, points[i]);
                float mag = Vector3.Distance(points[i], projectionPos);
                if (mag > maxMag)
                {
                    maxMag = mag;
                    maxIndex = i;
                }
            }


            GizmoControlBounds gcb = GizmoGeneral.GetGizmo2DBounds(_textObjs, false);
            float gizmoWidth = Vector2.Distance(gcb.upperLeft, gcb.upperRight);
            float gizmoHeight = Vector2.Distance(gcb.upperLeft, gcb.lowerLeft);

            Vector3 planePos = MathfHelper.CalPlaneLineIntersectPoint(camForward, points[maxIndex], camForward, camCenter);
            float distance = Vector3.Distance(planePos, camCenter);
            Vector3[] corners = AppUtility.GetCorners(_camera, distance);
            // Scales the frustum width at that depth by the gizmo's share of the gizmo camera's
            // viewport. For example, 200 px of a 1920 px full-width viewport on a 10-unit-wide
            // frustum gives about 1.04 units.
            float width = Vector3.Distance(corners[0], corners[1]) * (gizmoWidth / (Screen.width * CameraManager.Instance.GizmoCam.rect.width));
            float height = Vector3.Distance(corners[0], corners[2]) * (gizmoHeight / (Screen.height * CameraManager.Instance.GizmoCam.rect.height));
            Vector3 parentScale = AppUtility.GetParentScale(_tran);
            // Dividing by the parent scale and the item's local scale turns the world size into a
            // local scale; z is kept near zero so the gizmo stays flat.
            _thisTran.localScale = new Vector3(width / parentScale.x / _tran.localScale.x, height / parentScale.y / _tran.localScale.y, 0.0001f);

            Vector2 gizmoCenter = (gcb.upperLeft - gcb.offset + gcb.lowerRight - gcb.offset) * 0.5f;
            _thisTran.position = _camera.ScreenToWorldPoint(new Vector3(gizmoCenter.x, gizmoCenter.y, Vector3.Distance(planePos, camCenter)));

            // The final rotation is set to the camera's own, so the gizmo faces the screen.
            _thisTran.LookAt(_camera.transform);
            _thisTran.rotation = _camera.transform.rotation;
        }
    }
}
