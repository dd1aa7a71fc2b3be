// Stand-in for BasicOperation (the editor's operation library): the behaviour on a selectable object that the library asks and tells about mouse and gizmo work.
using UnityEngine;
using UnityEngine.EventSystems;

namespace BasicOperation
{
    public class MouseEventHandler : MonoBehaviour
    {
        private Vector2 _copyDragDirection;

        // True from the start of a drag on the object to its end.
        protected bool isDrag;

        public virtual void OnPointerEnterPrecisely(PointerEventData eventData) { }
        public virtual void OnPointerExitPrecisely(PointerEventData eventData) { }
        public virtual void OnPointerDownPrecisely(PointerEventData eventData) { }
        public virtual void OnPointerUpPrecisely(PointerEventData eventData) { }
        public virtual void OnBeginDragPrecisely(PointerEventData eventData) { isDrag = true; }
        public virtual void OnEndDragPrecisely(PointerEventData eventData) { isDrag = false; }

        // Moves the object with the pointer while the library lets handlers drag; the first step
        // after SetCopyDragDirection also carries that offset.
        public virtual void OnDragPrecisely(PointerEventData eventData)
        {
            if (!PreciseMouseEventManager.Instance.EventHandlerDragEnabled || !OperationManager.Instance.DragEnabled)
                return;
            transform.localPosition += (Vector3)(eventData.delta + _copyDragDirection);
            _copyDragDirection = Vector2.zero;
        }

        public void SetCopyDragDirection(float x, float y)
        {
            _copyDragDirection = new Vector2(x, y);
        }
        public virtual void OnMouseOverItem() { }
        public virtual void OnRotateUpEvent(GizmoInfo rotateGizmoInfo) { }

        public virtual OperateGizmoTypes GetOperateGizmoType()
        {
            return OperateGizmoTypes.FirstGizmoType;
        }

        public virtual ObjectType GetObjectType()
        {
            return GetComponent<RectTransform>() == null ? ObjectType.NoramlType : ObjectType.UIType;
        }

        public virtual bool GetGizmo3DEnabled(Gizmo3DKind kind)
        {
            return true;
        }

        // Whether the screen point falls in the object's screen rectangle; the point hit is its centre.
        public virtual bool IsGameObjectSelected(Vector3 screenPoint, Camera selectCam, out Vector3 selectionWorldPoint, bool bPreciseInterSect = false)
        {
            selectionWorldPoint = PositionHelper.GetGObjCenterPosition(gameObject);
            GizmoControlBounds bounds = ScreenBounds(selectCam);
            return screenPoint.x >= bounds.lowerLeft.x && screenPoint.x <= bounds.upperRight.x
                && screenPoint.y >= bounds.lowerLeft.y && screenPoint.y <= bounds.upperRight.y;
        }

        // Whether the object's screen centre lies in the box dragged from rectStart to rectEnd.
        public virtual bool IsGameObjectSelectedInBox(Vector2 rectStart, Vector2 rectEnd, Camera cam)
        {
            Vector3 center = ScreenBounds(cam).middleCenter;
            return center.x >= Mathf.Min(rectStart.x, rectEnd.x) && center.x <= Mathf.Max(rectStart.x, rectEnd.x)
                && center.y >= Mathf.Min(rectStart.y, rectEnd.y) && center.y <= Mathf.Max(rectStart.y, rectEnd.y);
        }

        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        private GizmoControlBounds ScreenBounds(Camera cam)
        {
            GizmoControlBounds bounds = new GizmoControlBounds();
            if (cam == null)
                return bounds;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 corner in BoundsManager.Instance.GetGObjPointsPos(gameObject))
            {
                Vector3 p = cam.WorldToScreenPoint(corner);
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
            bounds.lowerLeft = min;
            bounds.upperRight = max;
            bounds.middleCenter = (min + max) * 0.5f;
            return bounds;
        }
    }
}
