/*
 * Forwards the EventSystem's begin-drag callback for its GameObject to a serializable UnityEvent,
 * so responses can be wired in the Inspector or attached from code through the static Get helper
 * followed by AddListener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace EltaTix
{
    public class BeginDragEventListener : UIBehaviour, IBeginDragHandler
    {
        [SerializeField]
        [FormerlySerializedAs("onBeginDrag")]
        private BeginDragEvent _onBeginDrag = new BeginDragEvent();

        public BeginDragEvent onBeginDrag
        {
            get { return _onBeginDrag; }
            set { _onBeginDrag = value; }
        }

        [System.Serializable]
        public class BeginDragEvent : UnityEvent<PointerEventData>
        {
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _onBeginDrag.Invoke(eventData);
        }

        public void AddListener(UnityAction<PointerEventData> action)
        {
            _onBeginDrag.AddListener(action);
        }

        public void RemoveListener(UnityAction<PointerEventData> action)
        {
            _onBeginDrag.RemoveListener(action);
        }

        public static BeginDragEventListener Get(GameObject go)
        {
            BeginDragEventListener listener = go.GetComponent<BeginDragEventListener>();
            // Unity's overloaded null check also treats a destroyed component as missing; a new
            // one is added only when none is present, so repeated calls share a single listener
            // component.
            if (listener == null) listener = go.AddComponent<BeginDragEventListener>();
            return listener;
        }
    }
}
