// Stand-in for BasicOperation (the editor's operation library): turns the objects one step: 15 degrees, or 1 when slow, about the view axis (RIGHT_ONE) or
// its opposite (OPPOSITE_RIGHT); OPPOSITE_ORIGIN turns them back to no rotation.
using UnityEngine;

namespace BasicOperation
{
    public class ShortcutAxisRotate
    {
        public void OnMouseDownEvent(ShortcutRotateGizmoInfo info)
        {
            if (info.allObjs == null || info.camera == null)
                return;
            float angle = (info.rotateSlowly ? 1f : 15f) * (info.addAngle ? 1f : -1f);
            Vector3 axis = info.camera.transform.forward * (info.rotateDirection == GIZMOROTDIR.OPPOSITE_RIGHT ? 1f : -1f);
            foreach (GameObject obj in info.allObjs)
            {
                if (obj == null)
                    continue;
                if (info.rotateDirection == GIZMOROTDIR.OPPOSITE_ORIGIN)
                    obj.transform.localRotation = Quaternion.identity;
                else
                    obj.transform.Rotate(axis, angle, Space.World);
            }
        }
    }
}
