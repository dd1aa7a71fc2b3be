/*
 * Forwards pointer input on this object to Shape2DManager. Drags go to its begin, drag and end
 * handlers, and a click that is not flagged as a drag becomes OnMouseClick. Any left or right
 * mouse press while the pointer is outside this object cancels shape creation. Init must supply
 * the target before a drag ends, because OnEndDrag hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PriviZo.ShapeComponent
{
    public class MonoSvgDragOrClick : MonoBehaviour, IPointerClickHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
        private RectTransform _target;
        private bool _isDraged;
        private bool _isMouseIn = false;
        private void Update()
        {
            // Checked every frame. _isMouseIn is kept up to date by the enter and exit callbacks.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                if (!_isMouseIn)
                    Shape2DManager.Instance.CancelCreatingShape();
            }
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            _isDraged = true;
            // The drag begins at the press position, while OnDrag reports the current mouse
            // position.
            Shape2DManager.Instance.OnBeginDrag(eventData.pressPosition);
        }

         public void OnDrag(PointerEventData eventData)
        {
            Shape2DManager.Instance.OnDrag(Input.mousePosition);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _isDraged = false;
            // Hides the target passed to Init, so Init must have been called before the first drag
            // ends.
            _target.gameObject.SetActive(false);
            Shape2DManager.Instance.OnEndDrag();
            Shape2DManager.Instance.DragEvent.ResetCursor();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click that arrives while a drag is flagged is not forwarded. The cursor is reset
            // in either case.
            if (!_isDraged)
            {
                Shape2DManager.Instance.OnMouseClick(Input.mousePosition);
            }
            Shape2DManager.Instance.DragEvent.ResetCursor();
        }

        public void Init(RectTransform currentRect)
        {
            _target = currentRect;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _isMouseIn = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _isMouseIn = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ShapeModuleEvent.OnShapeDragOrClickGuideCallBack();
        }
    }
}
