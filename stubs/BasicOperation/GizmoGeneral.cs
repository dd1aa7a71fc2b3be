// Stand-in for BasicOperation (the editor's operation library): gizmo geometry.
using System.Collections.Generic;
using UnityEngine;

namespace BasicOperation
{
    public static class GizmoGeneral
    {
        // The screen rectangle around the objects: a rect's four corners, else the corners of the box its
        // renderers cover, else its position (BoundsManager's points).
        public static GizmoControlBounds GetGizmo2DBounds(List<GameObject> objs, bool includeInactive)
        {
            Camera cam = CameraManager.Instance.MainCam;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (GameObject obj in objs)
            {
                if (obj == null || cam == null || (!includeInactive && !obj.activeInHierarchy))
                    continue;
                foreach (Vector3 corner in BoundsManager.Instance.GetGObjPointsPos(obj))
                {
                    Vector3 p = cam.WorldToScreenPoint(corner);
                    min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                    max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
                }
            }
            GizmoControlBounds bounds = new GizmoControlBounds();
            if (max.x < min.x)
                return bounds;
            bounds.upperLeft = new Vector3(min.x, max.y);
            bounds.upperRight = new Vector3(max.x, max.y);
            bounds.lowerLeft = new Vector3(min.x, min.y);
            bounds.lowerRight = new Vector3(max.x, min.y);
            bounds.middleCenter = (min + max) * 0.5f;
            bounds.offset = Vector3.zero;
            bounds.width = max.x - min.x;
            bounds.height = max.y - min.y;
            return bounds;
        }
    }
}
