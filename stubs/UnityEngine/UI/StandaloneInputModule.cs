// Stand-in for Unity's engine (UnityEngine.dll): StandaloneInputModule, turning the mouse state of BaseInput into pointer events
namespace UnityEngine.EventSystems
{
    public partial class StandaloneInputModule : PointerInputModule
    {
        public override void Process()
        {
            var selected = eventSystem.currentSelectedGameObject;
            if (selected != null)
                ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.updateSelectedHandler);
            for (int button = 0; button < 3; button++)
                ProcessMouseButton(button);
        }

        // Button b uses the pointer id -1 - b, as kMouseLeftId, kMouseRightId and kMouseMiddleId; each holds the wheel's delta, as in Unity.
        private void ProcessMouseButton(int button)
        {
            PointerEventData data;
            bool created = GetPointerData(kMouseLeftId - button, out data, true);
            data.Reset();
            Vector2 pos = input.mousePosition;
            data.delta = created ? Vector2.zero : pos - data.position;
            data.position = pos;
            data.scrollDelta = input.mouseScrollDelta;
            data.button = (PointerEventData.InputButton)button;
            eventSystem.RaycastAll(data, m_RaycastResultCache);
            data.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
            m_RaycastResultCache.Clear();

            ProcessMousePress(data, input.GetMouseButtonDown(button), input.GetMouseButtonUp(button));
            if (button == 0)
            {
                ProcessMove(data);
                if (data.IsScrolling())
                {
                    var scrollHandler = ExecuteEvents.GetEventHandler<IScrollHandler>(data.pointerCurrentRaycast.gameObject);
                    ExecuteEvents.ExecuteHierarchy(scrollHandler, data, ExecuteEvents.scrollHandler);
                }
            }
            ProcessDrag(data);
        }

        protected void ProcessMousePress(PointerEventData data, bool pressed, bool released)
        {
            var currentOverGo = data.pointerCurrentRaycast.gameObject;
            if (pressed)
            {
                data.eligibleForClick = true;
                data.delta = Vector2.zero;
                data.dragging = false;
                data.useDragThreshold = true;
                data.pressPosition = data.position;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                DeselectIfSelectionChanged(currentOverGo, data);

                var newPressed = ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.pointerDownHandler);
                if (newPressed == null)
                    newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                float time = Time.realtimeSinceStartup;
                if (newPressed == data.lastPress && time - data.clickTime < 0.3f)
                    ++data.clickCount;
                else
                    data.clickCount = 1;
                data.clickTime = time;
                data.pointerPress = newPressed;
                data.rawPointerPress = currentOverGo;
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOverGo);
                if (data.pointerDrag != null)
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            }
            if (released)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                var pointerUpHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                if (data.pointerPress == pointerUpHandler && data.eligibleForClick)
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                else if (data.pointerDrag != null && data.dragging)
                    ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.dropHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
                if (data.pointerDrag != null && data.dragging)
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                data.dragging = false;
                data.pointerDrag = null;
                if (currentOverGo != data.pointerEnter)
                {
                    HandlePointerExitAndEnter(data, null);
                    HandlePointerExitAndEnter(data, currentOverGo);
                }
            }
        }
    }
}
