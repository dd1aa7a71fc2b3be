/*
 * Turns a UI element into a drag handle that resizes a target RectTransform. The caller supplies
 * the target, direction and width limits through the setters. Entering the handle queues a
 * horizontal-resize cursor. Each drag event derives a new size from the pointer delta for the
 * current direction and passes it to PageViewScaleControl with the limits, and ending the drag
 * removes the cursor.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    public class UIDragResize : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// With the default None, a drag passes the unchanged size to SetTargetSize.
        /// </summary>
        private UIDragDirection direction = UIDragDirection.None;
        private RectTransform transTarget;
        /// <summary>
        /// Keeps the resize cursor queued when the pointer leaves the handle during a drag.
        /// </summary>
        private bool isDraging = false;
        /// <summary>
        /// Both limits stay at -1 until SetDragLimit is called; SetTargetSize decides what they
        /// mean.
        /// </summary>
        private float minWidth = -1;
        private float maxWidth = -1;

        public void SetTarget(RectTransform transTarget)
        {
            this.transTarget = transTarget;
        }

        public void SetDragLimit(float minWidth, float maxWidth)
        {
            this.minWidth = minWidth;
            this.maxWidth = maxWidth;
        }

        public void SetDirection(UIDragDirection dragDirection)
        {
            direction = dragDirection;
        }

        /// <summary>
        /// Queues Size_WE for every direction, including North and South, without a bound object.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            CursorSystem.CursorManager.Enqueue(new CursorSystem.CursorInfo()
            {
                cursorStyle = CursorSystem.CursorStyle.Size_WE,
                priority = 50,
            });
        }

        /// <summary>
        /// An exit during a drag leaves the cursor in place; OnEndDrag dequeues it.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!isDraging)
            {
                CursorSystem.CursorManager.Dequeue(CursorSystem.CursorStyle.Size_WE);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDraging = true;
        }

        /// <summary>
        /// East and South add the pointer delta, and West and North subtract it. So dragging a left
        /// handle 10 px left (delta.x = -10) widens the target by 10. The diagonal cases add the
        /// raw delta, except that the west corners subtract the horizontal delta.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            // Without a target, a drag does nothing and records no statistic.
            if (transTarget != null)
            {
                Vector2 newTargetSize = transTarget.sizeDelta;
                switch (direction)
                {
                    case UIDragDirection.None:
                        break;
                    case UIDragDirection.East:
                        newTargetSize = transTarget.sizeDelta + new Vector2(eventData.delta.x, 0);
                        break;
                    case UIDragDirection.West:
                        newTargetSize = transTarget.sizeDelta - new Vector2(eventData.delta.x, 0);
                        break;
                    case UIDragDirection.North:
                        newTargetSize = transTarget.sizeDelta - new Vector2(0, eventData.delta.y);
                        break;
                    case UIDragDirection.South:
                        newTargetSize = transTarget.sizeDelta + new Vector2(0, eventData.delta.y);
                        break;
                    case UIDragDirection.SouthEast:
                        newTargetSize = transTarget.sizeDelta + eventData.delta;
                        break;
                    case UIDragDirection.SouthWest:
                        newTargetSize = transTarget.sizeDelta + new Vector2(-eventData.delta.x, eventData.delta.y);
                        break;
                    case UIDragDirection.NorthWest:
                        newTargetSize = transTarget.sizeDelta + new Vector2(-eventData.delta.x, eventData.delta.y);
                        break;
                    case UIDragDirection.NorthEast:
                        newTargetSize = transTarget.sizeDelta + eventData.delta;
                        break;
                }
                // The size is applied, and the statistic recorded, on every drag event rather than
                // once per drag.
                PageViewScaleControl.Instance.SetTargetSize(transTarget, newTargetSize, minWidth, maxWidth);
                PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_DimensionsChange]);
            }

        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDraging = false;
            CursorSystem.CursorManager.Dequeue(CursorSystem.CursorStyle.Size_WE);
        }
    }
}
