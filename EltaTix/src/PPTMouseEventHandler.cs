/*
 * Serves as the base mouse handler that the item handlers derive from, with empty scaling and
 * rotating hooks for subclasses to fill in. Every precise pointer override runs the base handling
 * first and then invokes the matching public callback field, skipping it when the field is null.
 * Drag begin and end also notify the operation module between those two steps. Subclasses such as
 * ItemImageEventHandler call these overrides first and do their own work afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using BasicOperation;
using PriviZo.DataProvider.BaseData;
using PriviZo.ShapeComponent;
using PrevScaleInfo = BasicOperation.PrevScaleInfo;
using PriviZo.Statistic;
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
    /// Base handler. After base handling it forwards precise pointer events to optional actions,
    /// and it logs usage statistics for rotating and moving.
    /// </summary>
    public class PPTMouseEventHandler: MouseEventHandler, IScaleing
    {
        //扩充支持的事件用
        public Action<PointerEventData> onPointerDownAction;
        /// <summary>
        /// These are plain delegate fields, so assigning with = replaces every earlier subscriber
        /// while += adds one, and any code holding the handler can also invoke or clear them.
        /// </summary>
        public Action<PointerEventData> onPointerUpAction;
        public Action<PointerEventData> onEnterAction;
        public Action<PointerEventData> onExitAction;
        public Action<PointerEventData> onBeginDragAction;
        public Action<PointerEventData> onEndDragAction;
        /// <summary>
        /// Mouse-over arrives without pointer event data, so this callback takes no argument.
        /// </summary>
        public Action onOverAction;

        /// <summary>
        /// Returns default info, meaning no item-specific preparation before scaling.
        /// </summary>
        public virtual PrevScaleInfo OnPrevScalingObject(BaseInstance item, GizmoOperateDirection dragDirection)
        {
            // Shape2DHandler overrides this and still returns the default, so neither shown
            // handler prepares anything before scaling.
            return default(PrevScaleInfo);
        }

        /// <summary>
        /// 用户根据拖动增量处理item类型特有的方法 比如iamgeCut的网格处理
        /// </summary>
        public virtual void OnScalingObject(BaseInstance item, Vector2 prevScale, Vector2 afterScale, GizmoOperateDirection operateDirection)
        {
        }

        /// <summary>
        /// 用户缩放滚轮处理等
        /// </summary>
        public virtual void OnScalingOver(BaseInstance item, GizmoOperateDirection operateDirection)
        {

        }

        /// <summary>
        /// 旋转中
        /// </summary>
        public virtual void OnRotatingObject(BaseInstance item)
        {
            
        }

        /// <summary>
        /// Only X, Y and Z rotations are logged. Other control types log nothing.
        /// </summary>
        public override void OnRotateUpEvent(GizmoInfo rotateGizmoInfo)
        {
            // Base handling finishes before the rotation is logged.
            base.OnRotateUpEvent(rotateGizmoInfo);
            switch (rotateGizmoInfo.controlType)
            {
                case ControlType.RotateX:
                    // Each branch looks up its own statistic type in the shared statistic data and
                    // sends that entry through the statistic manager.
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.MainStageArea_RoteteItemByX]);
                    break;
                case ControlType.RotateY:
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.MainStageArea_RoteteItemByY]);
                    break;
                case ControlType.RotateZ:
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.MainStageArea_RoteteItemByZ]);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Order: base handling, then the drag-start notice, then the optional action.
        /// </summary>
        public override void OnBeginDragPrecisely(PointerEventData eventData)
        {
            base.OnBeginDragPrecisely(eventData);
            // Module listeners hear of the drag start even when no onBeginDragAction is set.
            BasicOperationModule.Instance.OnMouseStartDragInvoke();

            // The null check is needed because an unassigned delegate field stays null, and
            // invoking it would throw.
            if (onBeginDragAction != null)
            {
                onBeginDragAction(eventData);
            }
        }

        public override void OnEndDragPrecisely(PointerEventData eventData)
        {
            base.OnEndDragPrecisely(eventData);
            // The end notice goes out before onEndDragAction, in the same order as at the start.
            // ItemImageEventHandler saves its drag offset only after this whole method has
            // returned, including the move log.
            BasicOperationModule.Instance.OnMouseEndDragInvoke();

            if (onEndDragAction != null)
            {
                onEndDragAction(eventData);
            }

            // A move is logged on every finished drag, after the callbacks have run.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.MainStageArea_MoveItem]);
        }

        /// <summary>
        /// Enter, exit, over, down and up send no module notice. They only add the optional
        /// callback after base handling.
        /// </summary>
        public override void OnPointerEnterPrecisely(PointerEventData eventData)
        {
            base.OnPointerEnterPrecisely(eventData);

            if (onEnterAction != null)
            {
                onEnterAction(eventData);
            }
        }
        public override void OnPointerExitPrecisely(PointerEventData eventData)
        {
            base.OnPointerExitPrecisely(eventData);
        
            if (onExitAction != null)
            {
                onExitAction(eventData);
            }
        }

        public override void OnMouseOverItem()
        {
            base.OnMouseOverItem();
            if (onOverAction != null)
            {
                onOverAction();
            }
        }

        public override void OnPointerDownPrecisely(PointerEventData eventData)
        {
            base.OnPointerDownPrecisely(eventData);
            if (onPointerDownAction != null)
            {
                onPointerDownAction(eventData);
            }
        }

        public override void OnPointerUpPrecisely(PointerEventData eventData)
        {
            base.OnPointerUpPrecisely(eventData);
            if (onPointerUpAction != null)
            {
                onPointerUpAction(eventData);
            }
        }

        /// <summary>
        /// 单个对象存放自己的操作模式
        /// </summary>
        /// <returns></returns>
        public override OperateGizmoTypes GetOperateGizmoType()
        {
            // Every item keeps the first gizmo type unless a subclass overrides this.
            // Shape2DHandler returns the same value.
            return OperateGizmoTypes.FirstGizmoType;
        }

        /// <summary>
        /// 栓Handler的物体类型，主要是用不矩形的resize的
        /// resizegizmo的显示之类的只有ui时支持
        /// </summary>
        /// <returns></returns>
        public override ObjectType GetObjectType()
        {
            // UIType is returned only when a RectTransform is present.
            return (GetComponent<RectTransform>() == null)? ObjectType.NoramlType:ObjectType.UIType;
        }
    }
}
