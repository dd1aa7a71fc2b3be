// Stand-in for Unity's engine (UnityEngine.dll): PhysicsRaycaster, hitting the colliders its camera sees under a screen point
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(Camera))]
    public class PhysicsRaycaster : BaseRaycaster
    {
        public override Camera eventCamera { get { return GetComponent<Camera>(); } }

        // Nearest first; only the layers the camera draws.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var cam = eventCamera;
            if (cam == null)
                return;
            foreach (var hit in Physics.RaycastAll(cam.ScreenPointToRay(eventData.position)).OrderBy(h => h.distance))
            {
                var obj = hit.collider.gameObject;
                if ((cam.cullingMask & (1 << obj.layer)) == 0)
                    continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = obj,
                    module = this,
                    distance = hit.distance,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count
                });
            }
        }
    }
}
