/*
 * Handles object-level events for 2D shapes: hit tests succeed unconditionally, the gizmo is
 * limited to the first type, and the object is typed as UI. Scaling asks the ItemShape2D to
 * refresh with false, both on each scaling step, but only while its Root exists, and again when
 * scaling ends. On start, the handler caches the transform, shared mesh and vertex stream of each
 * SVGImage below it in three index-aligned collections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using BasicOperation;
using SVGImporter;
using PriviZo.ShapeComponent;
using PrevScaleInfo = BasicOperation.PrevScaleInfo;
using PriviZo.DataProvider.BaseData;

namespace EltaTix
{
    /// <summary>
    /// 形状选择等对象级别的事件
    /// </summary>
    public sealed class Shape2DHandler : PPTMouseEventHandler
    {
        private Transform[] meshParent;
        private Mesh[] meshs;
        /// <summary>
        /// Filled in Start in the same order as meshParent and meshs, so index i refers to the same
        /// SVG child in all three.
        /// </summary>
        private List<UIVertex[]> uivertex = new List<UIVertex[]>();

        public override bool IsGameObjectSelected(Vector3 screenPoint, Camera selectCam, out Vector3 selectionWorldPoint, bool bPreciseInterSect = false)
        {
            selectionWorldPoint = Vector3.zero;
            // Reports a hit for any point, so selection does not depend on where on the shape the
            // cursor is.
            return true;
        }

        public override bool IsGameObjectSelectedInBox(Vector2 rectStart, Vector2 rectEnd, Camera cam)
        {
            return true;
        }

        public void Start()
        {          
            //添加handler的时候，检查2dshape对象是否有svg，有则将svg缓存一份，再赋值
            SVGImage[] children = transform.GetComponentsInChildren<SVGImage>();
            if (children != null)
            {
                // The arrays are sized to the number of SVG children found, so an object with none
                // gets empty arrays.
                meshParent = new Transform[children.Length];
                meshs = new Mesh[children.Length];
                for (int i = 0; i < children.Length; i++)
                {
                    meshParent[i] = children[i].transform;
                    meshs[i] = children[i].GetSharedMesh();
                    UIVertex[] m1 = children[i].GetVertexStream();
                    uivertex.Add(m1);
                }
            } 
        }


        public override PrevScaleInfo OnPrevScalingObject(BaseInstance item,GizmoOperateDirection dragDirection)
        {
            // Returns the default value, so no previous scale information is supplied before
            // scaling.
            return default(PrevScaleInfo);
        }

        /// <summary>
        /// 缩放和resize时，内容适应
        /// rect 改变时，会调用2dshape的OnRectTransformDimensionsChange
        /// sizedelete设置全被调用了onrect方法 文字自适应
        /// </summary>
        public override void OnScalingObject(BaseInstance item, Vector2 prevScale, Vector2 afterScale, GizmoOperateDirection operateDirection)
        {
            //数据流程中开始缩放 就通知2dshape去刷新
            if (item != null && item.Root != null)
            {
                (item as ItemShape2D).Fresh(false);
            }
        }

        /// <summary>
        /// 缩放和resize完毕之后，内容适应数据
        /// </summary>
        public override void OnScalingOver(BaseInstance item, GizmoOperateDirection operateDirection)
        {
            //数据流程中结束缩放 就通知2dshape去刷新 2d是没有效果的  因为之前已经更新了
            if (item != null)
            {
                (item as ItemShape2D).Fresh(false);
            }
        }

        /// <summary>
        /// 操作模式改成唯一的操作模式这个
        /// </summary>
        /// <returns></returns>
        public override OperateGizmoTypes GetOperateGizmoType()
        {
            return OperateGizmoTypes.FirstGizmoType;
        }

        public override ObjectType GetObjectType()
        {
            // Typed as UI, whereas PhotoWallHandler reports NoramlType.
            return ObjectType.UIType;
        }
    }
}
