/*
 * Passes the EventSystem's pointer-exit callback for its GameObject on to a UnityEvent; Get finds
 * or adds the component, and AddListener and RemoveListener manage listeners from code.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace EltaTix
{
    public class PointerExitEventListener : UIBehaviour, IPointerExitHandler
    {
        [SerializeField]
        [FormerlySerializedAs("onPointerExit")]
        private PointerExitEvent _onPointerExit = new PointerExitEvent();

        public PointerExitEvent onPointerExit
        {
            get { return _onPointerExit; }
            set { _onPointerExit = value; }
        }

        [System.Serializable]
        public class PointerExitEvent : UnityEvent<PointerEventData>
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Invoked when the pointer leaves this object, so listeners usually pair it with a
            // PointerEnterEventListener on the same object to end hover effects.
            _onPointerExit.Invoke(eventData);
        }

        public void AddListener(UnityAction<PointerEventData> action)
        {
            _onPointerExit.AddListener(action);
        }

        public void RemoveListener(UnityAction<PointerEventData> action)
        {
            // Only runtime listeners can be removed this way; persistent ones configured in the
            // Inspector remain.
            _onPointerExit.RemoveListener(action);
        }

        public static PointerExitEventListener Get(GameObject go)
        {
            PointerExitEventListener listener = go.GetComponent<PointerExitEventListener>();
            // A destroyed component compares equal to null here, so Get adds a fresh listener
            // rather than returning the dead one.
            if (listener == null) listener = go.AddComponent<PointerExitEventListener>();
            return listener;
        }
    }
}
