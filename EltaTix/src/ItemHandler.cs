/*
 * Decides which 3D gizmo handles an object shows. UI objects, detected by a RectTransform, keep
 * every gizmo kind. Other objects lose the X, Y and Z axis gizmos while the editor is in the
 * editable state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using BasicOperation;
using PriviZo.DataProvider.BaseData;
using PriviZo.ShapeComponent;
using DG.Tweening;
using SVGImporter;
using SylaTec;
using Newtonsoft.Json;
using GalroRo;
using _3DPPT_IMAGE;
using NativeCef;

namespace EltaTix
{
    /// <summary>
    /// 处理对象级别的鼠标消息，选中，拖拽，缩放等
    /// </summary>
    public class ItemHandler : PPTMouseEventHandler
    {
        public override bool GetGizmo3DEnabled(Gizmo3DKind kind)
        {  
            // Defaults to enabled, so any kind not listed below, and every kind outside the
            // editable state, returns true.
            bool bRest = true;
            //判断是否是ui元素
            if (this.transform is RectTransform)
            {
            }
            else
            {
                if (PPTStateManager.Instance.CurState == FSMStateEnum.FSMStateEditable)
                {
                    switch (kind)
                    {
                        case Gizmo3DKind.ShowGizmoX:
                        case Gizmo3DKind.ShowGizmoY:
                        case Gizmo3DKind.ShowGizmoZ:
                            bRest = false;
                            break;
                    }
                }
            }
            return bRest;
        }
    }
}
