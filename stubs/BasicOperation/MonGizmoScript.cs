// Stand-in for BasicOperation (the editor's operation library): the behaviour on a 2D gizmo object. It keeps
// its handles on the screen rectangle of the objects it frames (the scale balls on its corners and edge
// middles, the rotate handle above it, the move step below it) and does what a drag of a handle asks:
// a scale ball resizes the objects from the opposite side, the rotate handle turns them about the view
// axis, the move step takes them nearer or farther. The listeners hear of each step and of the end.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BasicOperation
{
    public class MonGizmoScript : MonoBehaviour
    {
        private const float HandleGap = 30f;
        private const float MoveStepPerPixel = 1f;

        public GizmoComponent GizmoComponent = new GizmoComponent();

        internal List<GameObject> Targets = new List<GameObject>();

        private readonly Dictionary<GameObject, Vector3> _starts = new Dictionary<GameObject, Vector3>();
        private readonly Dictionary<GameObject, PrevScaleInfo> _limits = new Dictionary<GameObject, PrevScaleInfo>();
        private Vector2 _last;

        // The handles by their names: the scale balls in GizmoOperateDirection order, then the move step and
        // the rotate handle.
        private void Awake()
        {
            foreach (string name in new[] { "ScaleUpperLeft", "ScaleUpperCenter", "ScaleUpperRight", "ScaleMiddleLeft",
                "ScaleMiddleRight", "ScaleLowerLeft", "ScaleLowerCenter", "ScaleLowerRight" })
            {
                Transform ball = transform.Find(name);
                if (ball != null)
                    GizmoComponent.TwoDScaleballSet.Add(ball.gameObject);
            }
            GizmoComponent.MoveStep = transform.Find("MoveStep") as RectTransform;
            GizmoComponent.RotateByZAxis = transform.Find("RotateByZAxis") as RectTransform;
        }

        private void LateUpdate()
        {
            Place();
        }

        internal void Place()
        {
            GizmoControlBounds b = GizmoGeneral.GetGizmo2DBounds(Targets, false);
            Vector3 top = (b.upperLeft + b.upperRight) * 0.5f;
            Vector3 bottom = (b.lowerLeft + b.lowerRight) * 0.5f;
            Vector3[] points = { b.upperLeft, top, b.upperRight, (b.upperLeft + b.lowerLeft) * 0.5f,
                (b.upperRight + b.lowerRight) * 0.5f, b.lowerLeft, bottom, b.lowerRight };
            for (int i = 0; i < GizmoComponent.TwoDScaleballSet.Count && i < points.Length; i++)
                GizmoComponent.TwoDScaleballSet[i].transform.position = points[i];
            if (GizmoComponent.RotateByZAxis != null)
                GizmoComponent.RotateByZAxis.position = top + Vector3.up * HandleGap;
            if (GizmoComponent.MoveStep != null)
                GizmoComponent.MoveStep.position = bottom - Vector3.up * HandleGap;
        }

        private GizmoOperateDirection Direction(GizmoEventHandler handle)
        {
            return (GizmoOperateDirection)GizmoComponent.TwoDScaleballSet.IndexOf(handle.gameObject);
        }

        internal void BeginOperate(GizmoEventHandler handle, PointerEventData eventData)
        {
            _last = eventData.position;
            _starts.Clear();
            _limits.Clear();
            foreach (GameObject target in Targets)
            {
                _starts[target] = target.transform.position;
                if (handle.gizmoKind == GizmoKind.GizmoKind2DSize)
                    _limits[target] = OperationManager.Instance.RaisePreScale(target, Direction(handle));
            }
        }

        internal void Operate(GizmoEventHandler handle, PointerEventData eventData)
        {
            Vector2 delta = eventData.position - _last;
            Vector3 centre = GizmoGeneral.GetGizmo2DBounds(Targets, false).middleCenter;
            foreach (GameObject target in Targets)
            {
                if (handle.gizmoKind == GizmoKind.GizmoKind2DSize)
                    Scale(target, Direction(handle), delta);
                else if (handle.gizmoKind == GizmoKind.Rotate)
                {
                    Vector2 from = _last - (Vector2)centre;
                    Vector2 to = eventData.position - (Vector2)centre;
                    float angle = (Mathf.Atan2(to.y, to.x) - Mathf.Atan2(from.y, from.x)) * Mathf.Rad2Deg;
                    target.transform.Rotate(0f, 0f, angle);
                    OperationManager.Instance.RaiseRotate(target);
                }
                else if (handle.gizmoKind == GizmoKind.GizmoZMove && CameraManager.Instance.MainCam != null)
                {
                    target.transform.position += CameraManager.Instance.MainCam.transform.forward * delta.y * MoveStepPerPixel;
                }
            }
            _last = eventData.position;
        }

        // Grows the side the ball holds by the pointer's move (screen pixels in the object's own units),
        // keeping the opposite side where it is.
        private void Scale(GameObject target, GizmoOperateDirection direction, Vector2 delta)
        {
            int column = direction == GizmoOperateDirection.UpperLeft || direction == GizmoOperateDirection.MiddleLeft || direction == GizmoOperateDirection.LowerLeft ? -1
                : direction == GizmoOperateDirection.UpperCenter || direction == GizmoOperateDirection.LowerCenter ? 0 : 1;
            int row = direction <= GizmoOperateDirection.UpperRight ? 1 : direction >= GizmoOperateDirection.LowerLeft ? -1 : 0;
            RectTransform rect = target.transform as RectTransform;
            GizmoControlBounds screen = GizmoGeneral.GetGizmo2DBounds(new List<GameObject> { target }, false);
            Vector2 size = rect != null ? rect.sizeDelta : (Vector2)target.transform.localScale;
            float unitsPerPixel = screen.width > 0f ? size.x / screen.width : 1f;
            Vector2 grow = new Vector2(column * delta.x, row * delta.y) * unitsPerPixel;
            Vector2 after = size + grow;
            PrevScaleInfo limit;
            if (_limits.TryGetValue(target, out limit))
                after = Vector2.Max(after, limit.minSize);
            grow = after - size;
            if (rect != null)
            {
                rect.sizeDelta = after;
                target.transform.localPosition += target.transform.localRotation * new Vector3(column * grow.x, row * grow.y, 0f) * 0.5f;
            }
            else
            {
                target.transform.localScale = new Vector3(after.x, after.y, target.transform.localScale.z);
            }
            OperationManager.Instance.RaiseScale(target, size, after, direction);
        }

        internal void EndOperate(GizmoEventHandler handle, PointerEventData eventData)
        {
            if (handle.gizmoKind == GizmoKind.GizmoKind2DSize)
                OperationManager.Instance.RaiseControlOver(handle.gizmoKind, Direction(handle), new List<GameObject>(Targets));
            // A move end reports the move handle's change of distance; a resize or turn reports none.
            foreach (GameObject target in Targets)
            {
                if (handle.gizmoKind == GizmoKind.GizmoZMove && _starts.ContainsKey(target))
                    OperationManager.Instance.RaiseMoveEnd(target, _starts[target], target.transform.position);
            }
        }
    }
}
