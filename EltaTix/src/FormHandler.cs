using System;
using BasicOperation;
using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Mouse handler of a table: a drag of its border (a scale by the gizmo) is announced at its
    /// start and end, so the border cursor stays while the drag lasts.
    /// </summary>
    public class FormHandler : PPTMouseEventHandler
    {
        public Action onBeginDrag;
        public Action onEndDrag;

        public override PrevScaleInfo OnPrevScalingObject(BaseInstance item, GizmoOperateDirection dragDirection)
        {
            if (onBeginDrag != null)
            {
                onBeginDrag();
            }
            return base.OnPrevScalingObject(item, dragDirection);
        }

        public override void OnScalingOver(BaseInstance item, GizmoOperateDirection operateDirection)
        {
            base.OnScalingOver(item, operateDirection);
            if (onEndDrag != null)
            {
                onEndDrag();
            }
        }
    }
}
