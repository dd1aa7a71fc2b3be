// Stand-in for Unity's engine (UnityEngine.dll): ScrollRect, moving its content inside the viewport by normalized position, drag and scroll wheel (clamped, no inertia)
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public partial class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private RectTransform m_Content;
        private RectTransform m_Viewport;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private float m_ScrollSensitivity = 1.0f;
        private Scrollbar m_VerticalScrollbar;
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 m_PointerStartLocalCursor;
        private Vector3 m_ContentStartPosition;
        private bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // The scrollbar and the content follow each other.
        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null)
                    m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null)
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private void SetVerticalNormalizedPosition(float value)
        {
            SetNormalizedPosition(value, 1);
        }

        private static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }

        // The view's and the content's extent on one axis, in the view's local space.
        private void GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            var view = viewRect.rect;
            viewMin = axis == 0 ? view.xMin : view.yMin;
            viewSize = axis == 0 ? view.width : view.height;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            float min = float.MaxValue, max = float.MinValue;
            foreach (var corner in corners)
            {
                float local = Axis(viewRect.InverseTransformPoint(corner), axis);
                min = Math.Min(min, local);
                max = Math.Max(max, local);
            }
            contentMin = min;
            contentSize = max - min;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
                return 0;
            float viewMin, viewSize, contentMin, contentSize;
            GetBounds(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            if (contentSize <= viewSize)
                return viewMin > contentMin ? 1 : 0;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
                return;
            float viewMin, viewSize, contentMin, contentSize;
            GetBounds(axis, out viewMin, out viewSize, out contentMin, out contentSize);
            float offset = viewMin - value * (contentSize - viewSize) - contentMin;
            if (Math.Abs(offset) <= 0.01f)
                return;
            MoveContent(axis == 0 ? offset : 0, axis == 1 ? offset : 0);
        }

        private void MoveContent(float dx, float dy)
        {
            var position = m_Content.localPosition;
            m_Content.localPosition = new Vector3(position.x + dx, position.y + dy, position.z);
            if (m_VerticalScrollbar != null)
                m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        // A drag or scroll keeps the content within the view, as the clamped movement type does.
        private void MoveContentClamped(float dx, float dy)
        {
            MoveContent(m_Horizontal ? dx : 0, m_Vertical ? dy : 0);
            for (int axis = 0; axis < 2; axis++)
            {
                float position = GetNormalizedPosition(axis);
                if (position < 0 || position > 1)
                    SetNormalizedPosition(Mathf.Clamp01(position), axis);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
                return;
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.localPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector2 localCursor;
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
                return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor))
                return;
            var position = m_Content.localPosition;
            MoveContentClamped(m_ContentStartPosition.x + localCursor.x - m_PointerStartLocalCursor.x - position.x,
                m_ContentStartPosition.y + localCursor.y - m_PointerStartLocalCursor.y - position.y);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null)
                return;
            var delta = data.scrollDelta;
            float dx = delta.x, dy = -delta.y;
            if (m_Vertical && !m_Horizontal)
            {
                if (Math.Abs(dx) > Math.Abs(dy))
                    dy = dx;
                dx = 0;
            }
            if (m_Horizontal && !m_Vertical)
            {
                if (Math.Abs(dy) > Math.Abs(dx))
                    dx = dy;
                dy = 0;
            }
            MoveContentClamped(dx * m_ScrollSensitivity, dy * m_ScrollSensitivity);
        }
    }
}
