// Stand-in for BasicOperation (the editor's operation library): the on-screen size of objects.
using System.Collections.Generic;
using UnityEngine;

namespace BasicOperation
{
    public class BoundsManager
    {
        private static BoundsManager _instance;

        public static BoundsManager Instance
        {
            get { return _instance ?? (_instance = new BoundsManager()); }
        }

        // Width and height in screen pixels of the rectangle the transforms' rects cover through the main camera.
        public float[] GetTransSizetInScreen(List<Transform> transforms)
        {
            Camera cam = CameraManager.Instance.MainCam;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            Vector3[] corners = new Vector3[4];
            foreach (Transform t in transforms)
            {
                RectTransform rect = t as RectTransform;
                if (rect == null || cam == null)
                    continue;
                rect.GetWorldCorners(corners);
                foreach (Vector3 corner in corners)
                {
                    Vector3 p = cam.WorldToScreenPoint(corner);
                    min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                    max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
                }
            }
            return max.x < min.x ? new float[2] : new[] { max.x - min.x, max.y - min.y };
        }

        // The world corners of the object's rect; without one, the eight corners of the box its renderers cover,
        // else its colliders (a picture item's flat collider); its position four times when it has none.
        public Vector3[] GetGObjPointsPos(GameObject obj)
        {
            Vector3[] corners = new Vector3[4];
            RectTransform rect = obj.transform as RectTransform;
            Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
            Collider[] colliders = obj.GetComponents<Collider>();
            if (rect != null)
                rect.GetWorldCorners(corners);
            else if (renderers.Length > 0 || colliders.Length > 0)
            {
                Bounds b = renderers.Length > 0 ? renderers[0].bounds : colliders[0].bounds;
                foreach (Renderer r in renderers)
                    b.Encapsulate(r.bounds);
                corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                    corners[i] = new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
            }
            else
                corners[0] = corners[1] = corners[2] = corners[3] = obj.transform.position;
            return corners;
        }
    }
}
