// Stand-in for BasicOperation (the editor's operation library): picking objects with the mouse and how the selection box is drawn.
// A left click on a selectable object, or on an item's own UI nearest under the mouse (a table's cells, lines and
// its cells' texts), selects it (with Ctrl or Shift it is added, or taken out again), a click
// on empty space clears the selection, and a drag moves the selection through each object's first enabled handler
// (unless it began on an item's own UI that takes drags, a table's cells); the move's end is reported to the
// move-end listeners. Clicks on the screen's UI are the UI's. The handler of the object under
// the mouse (off the UI), and each other handler on its object, is told when the mouse comes onto it and leaves it,
// and each frame it stays there.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BasicOperation
{
    public class EditorObjectSelection : MonoBehaviour
    {
        public class SelectionBoxRenderSettings
        {
            public ObjectSelectionBoxStyle SelectionBoxStyle = ObjectSelectionBoxStyle.ROUNDED_WIRE_FRAME;
            public Color SelectionBoxLineColor = Color.blue;
        }

        public class SelectionSettings
        {
            public SelectionBoxRenderSettings ObjectSelectionBoxRenderSettings = new SelectionBoxRenderSettings();
        }

        private static EditorObjectSelection _instance;

        public static EditorObjectSelection Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<EditorObjectSelection>() ?? new GameObject("EditorObjectSelection").AddComponent<EditorObjectSelection>();
                return _instance;
            }
        }

        public SelectionSettings ObjectSelectionSettings = new SelectionSettings();

        // While disabled, nothing is picked.
        public void SetEnabled(bool enable)
        {
            enabled = enable;
        }

        // The selectable object under the mouse, or null: an item's own UI nearest under it (a table's cell or line) is
        // that item's, in front of the colliders behind.
        public GameObject GetPickedObject()
        {
            if (!enabled)
                return null;
            return ItemUI() ?? PreciseSelectionManager.Instance.GetPickedGameObject(TagLayerManager.Instance.SelectableLayerBinary, Input.mousePosition);
        }

        // Clears the selection.
        public void ClearSelection(bool allowUndoRedo)
        {
            SelectionManager.Instance.ClearSelection();
        }

        private MouseEventHandler _pressed;
        private bool _dragging;
        private bool _leftToItemUI;
        private Vector2 _pressPosition;
        private Vector2 _lastPosition;
        private readonly Dictionary<GameObject, Vector3> _dragStarts = new Dictionary<GameObject, Vector3>();
        private MouseEventHandler _hovered;

        private void Update()
        {
            Hover();
            if (Input.GetMouseButtonDown(0))
            {
                if (!OverUI())
                    Press();
            }
            else if (_pressed != null && Input.GetMouseButton(0))
            {
                Drag();
            }
            else if (_pressed != null)
            {
                Release();
            }
        }

        // Whether a graphic of the screen's UI is under the mouse (a world space canvas is an item's own, on the stage).
        private static bool OverUI()
        {
            if (EventSystem.current == null)
                return false;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(Data(Vector2.zero), results);
            return results.Exists(r => r.module is GraphicRaycaster && r.module.GetComponent<Canvas>().rootCanvas.renderMode != RenderMode.WorldSpace);
        }

        // The first graphic under the mouse of an item's world space canvas (a table's cell or line) when the nearest
        // thing under it is that canvas's, a graphic or a collider inside it (a cell's text), else null.
        private static GameObject ItemUI()
        {
            List<RaycastResult> results = new List<RaycastResult>();
            if (EventSystem.current != null)
                EventSystem.current.RaycastAll(Data(Vector2.zero), results);
            Canvas canvas = results.Count > 0 ? results[0].gameObject.GetComponentInParent<Canvas>() : null;
            return canvas != null && canvas.rootCanvas.renderMode == RenderMode.WorldSpace
                ? results.Find(r => r.module is GraphicRaycaster && r.module.GetComponent<Canvas>().rootCanvas == canvas.rootCanvas).gameObject : null;
        }

        // Whether the first thing under the mouse is an item's own UI that takes a drag itself: the drag is left to it
        // and moves no selection.
        private static bool DragTakenByItemUI()
        {
            GameObject ui = ItemUI();
            return ui != null && ExecuteEvents.GetEventHandler<IBeginDragHandler>(ui) != null;
        }

        private static PointerEventData Data(Vector2 delta)
        {
            return new PointerEventData(EventSystem.current) { position = Input.mousePosition, delta = delta };
        }

        private void Press()
        {
            GameObject picked = GetPickedObject();
            MouseEventHandler handler = picked != null ? picked.GetComponentInParent<MouseEventHandler>() : null;
            bool additive = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)
                || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            if (handler == null)
            {
                if (!additive && enabled)
                    ClearSelection(true);
                return;
            }
            List<GameObject> selected = new List<GameObject>(SelectionManager.Instance.SelectedGameObjectList);
            if (additive)
            {
                if (!selected.Remove(handler.gameObject))
                    selected.Add(handler.gameObject);
                SelectionManager.Instance.Select(selected);
            }
            else if (!selected.Contains(handler.gameObject))
            {
                SelectionManager.Instance.Select(new List<GameObject> { handler.gameObject });
            }
            _pressed = handler;
            _leftToItemUI = DragTakenByItemUI();
            _pressPosition = _lastPosition = Input.mousePosition;
            handler.OnPointerDownPrecisely(Data(Vector2.zero));
        }

        private void Drag()
        {
            Vector2 position = Input.mousePosition;
            int threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10;
            if (!_dragging && !_leftToItemUI && (position - _pressPosition).magnitude >= threshold)
            {
                _dragging = true;
                foreach (MouseEventHandler handler in SelectedHandlers())
                {
                    _dragStarts[handler.gameObject] = handler.transform.position;
                    handler.OnBeginDragPrecisely(Data(Vector2.zero));
                }
            }
            if (_dragging && position != _lastPosition)
            {
                foreach (MouseEventHandler handler in SelectedHandlers())
                    handler.OnDragPrecisely(Data(position - _lastPosition));
            }
            _lastPosition = position;
        }

        private void Release()
        {
            if (_dragging)
            {
                foreach (MouseEventHandler handler in SelectedHandlers())
                {
                    handler.OnEndDragPrecisely(Data(Vector2.zero));
                    if (_dragStarts.ContainsKey(handler.gameObject))
                        OperationManager.Instance.RaiseMoveEnd(handler.gameObject, _dragStarts[handler.gameObject], handler.transform.position);
                }
            }
            if (_pressed != null)
                _pressed.OnPointerUpPrecisely(Data(Vector2.zero));
            _pressed = null;
            _dragging = false;
            _dragStarts.Clear();
        }

        private void Hover()
        {
            GameObject picked = OverUI() ? null : GetPickedObject();
            MouseEventHandler handler = picked != null ? picked.GetComponentInParent<MouseEventHandler>() : null;
            if (handler != _hovered)
            {
                if (_hovered != null)
                    foreach (MouseEventHandler each in _hovered.GetComponents<MouseEventHandler>())
                        each.OnPointerExitPrecisely(Data(Vector2.zero));
                _hovered = handler;
                if (handler != null)
                    foreach (MouseEventHandler each in handler.GetComponents<MouseEventHandler>())
                        each.OnPointerEnterPrecisely(Data(Vector2.zero));
            }
            if (_hovered != null)
                foreach (MouseEventHandler each in _hovered.GetComponents<MouseEventHandler>())
                    each.OnMouseOverItem();
        }

        private static List<MouseEventHandler> SelectedHandlers()
        {
            List<MouseEventHandler> handlers = new List<MouseEventHandler>();
            foreach (GameObject obj in SelectionManager.Instance.SelectedGameObjectList)
            {
                // Its first enabled handler: a disabled one (a table's own, while its cells take the mouse) moves nothing.
                MouseEventHandler handler = obj != null ? System.Array.Find(obj.GetComponents<MouseEventHandler>(), h => h.enabled) : null;
                if (handler != null)
                    handlers.Add(handler);
            }
            return handlers;
        }
    }
}
