/*
 * Exposes the EventSystem's pointer-down callback for its GameObject as a UnityEvent; listeners
 * added from code after Get are called alongside any wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace EltaTix
{
    public class PointerDownEventListener : UIBehaviour, IPointerDownHandler
    {
        [SerializeField]
        [FormerlySerializedAs("onPointerDown")]
        private PointerDownEvent _onPointerDown = new PointerDownEvent();

        /// <summary>
        /// The setter swaps the entire event object, which drops runtime listeners added to the old
        /// one.
        /// </summary>
        public PointerDownEvent onPointerDown
        {
            get { return _onPointerDown; }
            set { _onPointerDown = value; }
        }

        [System.Serializable]
        public class PointerDownEvent : UnityEvent<PointerEventData>
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Fires as soon as the press lands on this object, before any click or drag callback
            // for the same press.
            _onPointerDown.Invoke(eventData);
        }

        public void AddListener(UnityAction<PointerEventData> action)
        {
            _onPointerDown.AddListener(action);
        }

        public void RemoveListener(UnityAction<PointerEventData> action)
        {
            // Removing a listener that was never added leaves the event unchanged.
            _onPointerDown.RemoveListener(action);
        }

        public static PointerDownEventListener Get(GameObject go)
        {
            PointerDownEventListener listener = go.GetComponent<PointerDownEventListener>();
            // AddComponent attaches the listener to the given GameObject itself, so it only
            // receives events raised for that object.
            if (listener == null) listener = go.AddComponent<PointerDownEventListener>();
            return listener;
        }
    }
}
