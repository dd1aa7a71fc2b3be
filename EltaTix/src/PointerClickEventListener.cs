/*
 * Turns the EventSystem's click callback on this GameObject into a UnityEvent that carries the
 * pointer data, with a Get helper that finds or adds the component so code can subscribe through
 * AddListener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace EltaTix
{
    public class PointerClickEventListener : UIBehaviour, IPointerClickHandler
    {
        [SerializeField]
        [FormerlySerializedAs("onPointerClick")]
        private PointerClickEvent _onPointerClick = new PointerClickEvent();

        public PointerClickEvent onPointerClick
        {
            get { return _onPointerClick; }
            set { _onPointerClick = value; }
        }

        [System.Serializable]
        public class PointerClickEvent : UnityEvent<PointerEventData>
        {
        }

        /// <summary>
        /// The EventSystem calls this when a pointer is pressed and released on this object; the
        /// pointer data is passed on unchanged to every listener.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            _onPointerClick.Invoke(eventData);
        }

        public void AddListener(UnityAction<PointerEventData> action)
        {
            _onPointerClick.AddListener(action);
        }

        public void RemoveListener(UnityAction<PointerEventData> action)
        {
            _onPointerClick.RemoveListener(action);
        }

        public static PointerClickEventListener Get(GameObject go)
        {
            PointerClickEventListener listener = go.GetComponent<PointerClickEventListener>();
            if (listener == null) listener = go.AddComponent<PointerClickEventListener>();
            // Returns the existing component when there is one, so a listener added earlier keeps
            // receiving clicks.
            return listener;
        }
    }
}
