// Stand-in for BasicOperation (the editor's operation library): moves the objects one step along the camera's view axis.
using UnityEngine;

namespace BasicOperation
{
    public class ShortcutAxisMove
    {
        public void OnMouseDownEvent(ShortcutAxisMoveGizmoInfo info)
        {
            if (info.allObjs == null || info.camera == null)
                return;
            Vector3 step = info.camera.transform.forward * ShortcutUtility.Config.moveShortcutDelta * (info.forward ? 1f : -1f);
            foreach (GameObject obj in info.allObjs)
            {
                if (obj != null)
                    obj.transform.position += step;
            }
        }
    }
}
