/*
 * Relays every drag callback that the EventSystem sends while this GameObject is being dragged to
 * a UnityEvent carrying the pointer data, whether its listeners were wired in the Inspector or
 * added at runtime.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace EltaTix
{
    public class DragEventListener : UIBehaviour, IDragHandler
    {
        [SerializeField]
        [FormerlySerializedAs("onDrag")]
        private DragEvent _onDrag = new DragEvent();

        public DragEvent onDrag
        {
            get { return _onDrag; }
            set { _onDrag = value; }
        }

        [System.Serializable]
        public class DragEvent : UnityEvent<PointerEventData>
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            _onDrag.Invoke(eventData);
        }

        public void AddListener(UnityAction<PointerEventData> action)
        {
            _onDrag.AddListener(action);
        }

        public void RemoveListener(UnityAction<PointerEventData> action)
        {
            // Removes only a listener added through AddListener; listeners wired in the Inspector
            // are persistent and stay attached.
            _onDrag.RemoveListener(action);
        }

        public static DragEventListener Get(GameObject go)
        {
            DragEventListener listener = go.GetComponent<DragEventListener>();
            if (listener == null) listener = go.AddComponent<DragEventListener>();
            return listener;
        }
    }
}
