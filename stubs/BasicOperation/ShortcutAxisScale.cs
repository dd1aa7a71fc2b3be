// Stand-in for BasicOperation (the editor's operation library): scales the objects one step along the direction's axis: 10%, or 1% when slow.
using UnityEngine;

namespace BasicOperation
{
    public class ShortcutAxisScale
    {
        public GameObject[] objs;
        public Vector2[] prevScales;
        public Vector2[] afterScales;

        public void OnMouseDownEvent(ShortcutAxisScaleGizmoInfo info)
        {
            int count = info.allObjs == null ? 0 : info.allObjs.Length;
            objs = new GameObject[count];
            prevScales = new Vector2[count];
            afterScales = new Vector2[count];
            float factor = 1f + (info.isSlowly ? 0.01f : 0.1f);
            if (!info.isExpand)
                factor = 1f / factor;
            bool horizontal = info.operateDirection == GizmoOperateDirection.MiddleLeft || info.operateDirection == GizmoOperateDirection.MiddleRight;
            for (int i = 0; i < count; i++)
            {
                GameObject obj = info.allObjs[i];
                objs[i] = obj;
                if (obj == null)
                    continue;
                Vector3 scale = obj.transform.localScale;
                prevScales[i] = new Vector2(scale.x, scale.y);
                if (horizontal)
                    scale.x *= factor;
                else
                    scale.y *= factor;
                obj.transform.localScale = scale;
                afterScales[i] = new Vector2(scale.x, scale.y);
            }
        }
    }
}
