using BasicOperation;
using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// An item handler that the scale and rotate gizmos ask before and tell after they change the item.
    /// </summary>
    public interface IScaleing
    {
        PrevScaleInfo OnPrevScalingObject(BaseInstance item, GizmoOperateDirection dragDirection);
        void OnScalingObject(BaseInstance item, Vector2 prevScale, Vector2 afterScale, GizmoOperateDirection operateDirection);
        void OnScalingOver(BaseInstance item, GizmoOperateDirection operateDirection);
        void OnRotatingObject(BaseInstance item);
    }
}
