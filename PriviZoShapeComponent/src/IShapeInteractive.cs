/*
 * Declares two drag contracts: IGizmosDrag for dragging a gizmo handle named by GizmoOpDirection,
 * and IShapeInsertDrag for placing new content by dragging out a region or by a single click.
 */
using SVGImporter;
using UnityEngine;
namespace PriviZo.ShapeComponent
{

    public interface IGizmosDrag
    {
        void OnDrag(Vector3 endpoint
            , GizmoOpDirection curScaleBallIndex
            , Vector3 reverseGizmo
            , Vector3 dragGizmo);
        void BeginDrag(Vector3 mousePosition);
        void OnEndDrag(GizmoOpDirection curScaleBallIndex);
    }


    /// <summary>
    /// 处理生成图片 文本（待）的相关接口
    /// </summary>
    public interface IShapeInsertDrag
    {
        /// <summary>
        /// 拖拽生成图片类似
        /// </summary>
        /// <param name="startpoint"></param>
        void OnBeginDrag(Vector3 startpoint);
        void OnEndDrag();
        void OnDrag(Vector3 endPoint);
        void OnMouseClick(Vector3 insertpoint);
    }
}
