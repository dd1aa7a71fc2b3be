// Stand-in for BasicOperation (the editor's operation library): what the gizmos may do and who hears of their operations.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BasicOperation
{
    public class OperationManager
    {
        private static OperationManager _instance;
        private event Action<GizmoKind, GizmoOperateDirection, List<GameObject>> OnControlOver;
        private Func<GameObject, GizmoOperateDirection, PrevScaleInfo> OnPreScale;
        private event Action<GameObject, Vector2, Vector2, GizmoOperateDirection> OnScale;
        private event Action<GameObject> OnRotate;
        private event Action<GameObject, Vector3, Vector3> OnMoveEnd;
        private event Action<List<Gizmo2DControlInfo>> OnAttachGizmo;
        private event Action<GizmoKind, GizmoEventType> OnGizmo2DEvent;

        public static OperationManager Instance
        {
            get { return _instance ?? (_instance = new OperationManager()); }
        }

        public bool DragEnabled { get; set; } = true;
        public bool ShowSelectionGizmo { get; set; } = true;

        public bool Is2DGizmoInteractable
        {
            get { return _is2DGizmoInteractable; }
            set
            {
                _is2DGizmoInteractable = value;
                EasyGizmoManager.Instance.InteractableAllGizmo2D(value);
            }
        }
        private bool _is2DGizmoInteractable = true;

        public void RegisterCustomGizmoEventObjectsControlOverListener(Action<GizmoKind, GizmoOperateDirection, List<GameObject>> listener) { OnControlOver += listener; }
        public void RemoveCustomGizmoEventObjectsControlOverListener(Action<GizmoKind, GizmoOperateDirection, List<GameObject>> listener) { OnControlOver -= listener; }
        public void RemoveCustomGizmoEventObjectsControlOvListener(Action<GizmoKind, GizmoOperateDirection, List<GameObject>> listener) { OnControlOver -= listener; }
        public void RegisterCustomGizmoEventObjectsPreScaleListener(Func<GameObject, GizmoOperateDirection, PrevScaleInfo> listener) { OnPreScale += listener; }
        public void RemoveCustomGizmoEventObjectsPreScaleListener(Func<GameObject, GizmoOperateDirection, PrevScaleInfo> listener) { OnPreScale -= listener; }
        public void RegisterCustomGizmoEventObjectsScaleListener(Action<GameObject, Vector2, Vector2, GizmoOperateDirection> listener) { OnScale += listener; }
        public void RemoveCustomGizmoEventObjectsScaleListener(Action<GameObject, Vector2, Vector2, GizmoOperateDirection> listener) { OnScale -= listener; }
        public void RegisterCustomGizmoEventObjectsRotateListener(Action<GameObject> listener) { OnRotate += listener; }
        public void RemoveCustomGizmoEventObjectsRotateListener(Action<GameObject> listener) { OnRotate -= listener; }
        public void RegisterCustomGizmoEventObjectsMoveEndListener(Action<GameObject, Vector3, Vector3> listener) { OnMoveEnd += listener; }
        public void RemoveCustomGizmoEventObjectsMoveEndListener(Action<GameObject, Vector3, Vector3> listener) { OnMoveEnd -= listener; }
        public void RegisterAttachGizmoListener(Action<List<Gizmo2DControlInfo>> listener) { OnAttachGizmo += listener; }
        public void RemoveAttachGizmoListener(Action<List<Gizmo2DControlInfo>> listener) { OnAttachGizmo -= listener; }
        public void AddGizmo2DEventListener(Action<GizmoKind, GizmoEventType> listener) { OnGizmo2DEvent += listener; }
        public void RemoveGizmo2DEventListener(Action<GizmoKind, GizmoEventType> listener) { OnGizmo2DEvent -= listener; }

        internal PrevScaleInfo RaisePreScale(GameObject obj, GizmoOperateDirection direction)
        {
            return OnPreScale != null ? OnPreScale(obj, direction) : new PrevScaleInfo();
        }

        internal void RaiseScale(GameObject obj, Vector2 prevScale, Vector2 afterScale, GizmoOperateDirection direction)
        {
            if (OnScale != null)
                OnScale(obj, prevScale, afterScale, direction);
        }

        internal void RaiseRotate(GameObject obj)
        {
            if (OnRotate != null)
                OnRotate(obj);
        }

        internal void RaiseControlOver(GizmoKind kind, GizmoOperateDirection direction, List<GameObject> objs)
        {
            if (OnControlOver != null)
                OnControlOver(kind, direction, objs);
        }

        internal void RaiseMoveEnd(GameObject obj, Vector3 preLocation, Vector3 afterLocation)
        {
            if (OnMoveEnd != null)
                OnMoveEnd(obj, preLocation, afterLocation);
        }

        internal void RaiseAttachGizmo(List<Gizmo2DControlInfo> gizmos)
        {
            if (OnAttachGizmo != null)
                OnAttachGizmo(gizmos);
        }

        internal void RaiseGizmo2DEvent(GizmoEventType type)
        {
            if (OnGizmo2DEvent != null)
                OnGizmo2DEvent(GizmoKind.GizmoKind2DSize, type);
        }
    }
}
