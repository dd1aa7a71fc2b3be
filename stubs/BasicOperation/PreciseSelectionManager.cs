// Stand-in for BasicOperation (the editor's operation library): picks the object under a screen point.
using UnityEngine;

namespace BasicOperation
{
    public class PreciseSelectionManager
    {
        private static PreciseSelectionManager _instance;

        public static PreciseSelectionManager Instance
        {
            get { return _instance ?? (_instance = new PreciseSelectionManager()); }
        }

        // The nearest collider hit on the mask's layers, or null.
        public GameObject GetPickedGameObject(int layerMask, Vector2 screenPos)
        {
            Camera cam = CameraManager.Instance.MainCam;
            if (cam == null)
                return null;
            GameObject picked = null;
            float nearest = float.MaxValue;
            foreach (RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(screenPos)))
            {
                GameObject obj = hit.collider.gameObject;
                if ((layerMask & (1 << obj.layer)) != 0 && hit.distance < nearest)
                {
                    nearest = hit.distance;
                    picked = obj;
                }
            }
            return picked;
        }
    }
}
