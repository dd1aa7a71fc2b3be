// Stand-in for BasicOperation (the editor's operation library): the behaviour on a gizmo handle that reports its mouse events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace BasicOperation
{
    public class GizmoEventHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class PointerEvent : UnityEvent<PointerEventData>
        {
        }

        public static event Action<GizmoEventInfo> OnGMouseEnter;
        public static event Action<GizmoEventInfo> OnGMouseExit;
        public static event Action<GizmoEventInfo> OnGMouseDown;
        public static event Action<GizmoEventInfo> OnGMouseUp;
        public static event Action<GizmoEventInfo> OnGMouseBeginDrag;
        public static event Action<GizmoEventInfo> OnGMouseDrag;
        public static event Action<GizmoEventInfo> OnGMouseEndDrag;
        public static event Action<bool, GizmoEventInfo> OnGMouseInteractable;

        public GizmoKind gizmoKind;
        public bool isMouseEnter;
        public bool isMouseDown;
        public bool isDraging;
        public PointerEvent onPointerDown = new PointerEvent();
        private bool _interactable = true;
        private Vector3 _pressPos;

        public bool Interactable
        {
            get { return _interactable; }
            set
            {
                if (_interactable == value)
                    return;
                _interactable = value;
                if (OnGMouseInteractable != null)
                    OnGMouseInteractable(value, Info(Input.mousePosition));
            }
        }

        private GizmoEventInfo Info(Vector3 nowPos)
        {
            return new GizmoEventInfo { currentGizmo = gameObject, gizmoKind = gizmoKind, pressPos = _pressPos, nowPos = nowPos };
        }

        private void Raise(Action<GizmoEventInfo> handler, PointerEventData eventData)
        {
            if (_interactable && handler != null)
                handler(Info(eventData.position));
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isMouseEnter = true;
            Raise(OnGMouseEnter, eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isMouseEnter = false;
            Raise(OnGMouseExit, eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isMouseDown = true;
            _pressPos = eventData.position;
            onPointerDown.Invoke(eventData);
            Raise(OnGMouseDown, eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isMouseDown = false;
            Raise(OnGMouseUp, eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            MonGizmoScript gizmo = _interactable ? GetComponentInParent<MonGizmoScript>() : null;
            if (gizmo != null)
                gizmo.BeginOperate(this, eventData);
            isDraging = true;
            Raise(OnGMouseBeginDrag, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            MonGizmoScript gizmo = _interactable ? GetComponentInParent<MonGizmoScript>() : null;
            if (gizmo != null)
                gizmo.Operate(this, eventData);
            Raise(OnGMouseDrag, eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            MonGizmoScript gizmo = _interactable ? GetComponentInParent<MonGizmoScript>() : null;
            if (gizmo != null)
                gizmo.EndOperate(this, eventData);
            isDraging = false;
            Raise(OnGMouseEndDrag, eventData);
        }
    }
}
