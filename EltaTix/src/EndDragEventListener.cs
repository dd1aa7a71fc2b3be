/*
 * Wraps the EventSystem's end-drag callback for this GameObject in a UnityEvent, so several
 * callers can react to a drag finishing without each implementing the handler interface.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace EltaTix
{
    public class EndDragEventListener : UIBehaviour, IEndDragHandler
    {
        [FormerlySerializedAs("onEndDrag")]
        [SerializeField] private EndDragEvent _onEndDrag = new EndDragEvent();

        public EndDragEvent onEndDrag
        {
            get { return _onEndDrag; }
            // Assigning a new event replaces the whole instance, so listeners registered on the
            // previous instance are no longer called.
            set { _onEndDrag = value; }
        }

        [System.Serializable]
        public class EndDragEvent : UnityEvent<PointerEventData>
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Invoke runs the persistent Inspector-wired listeners as well as runtime ones,
            // passing the same PointerEventData to each.
            _onEndDrag.Invoke(eventData);
        }

        public void AddListener(UnityAction<PointerEventData> action)
        {
            _onEndDrag.AddListener(action);
        }

        public void RemoveListener(UnityAction<PointerEventData> action)
        {
            _onEndDrag.RemoveListener(action);
        }

        public static EndDragEventListener Get(GameObject go)
        {
            EndDragEventListener listener = go.GetComponent<EndDragEventListener>();
            if (listener == null) listener = go.AddComponent<EndDragEventListener>();
            return listener;
        }
    }
}
