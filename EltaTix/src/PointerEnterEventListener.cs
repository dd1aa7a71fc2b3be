/*
 * Republishes the EventSystem's pointer-enter callback as a UnityEvent with the pointer data, so
 * hover reactions can be attached without each component implementing the handler interface
 * itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace EltaTix
{
    public class PointerEnterEventListener : UIBehaviour, IPointerEnterHandler
    {
        [SerializeField]
        [FormerlySerializedAs("onPointerEnter")]
        private PointerEnterEvent _onPointerEnter = new PointerEnterEvent();

        public PointerEnterEvent onPointerEnter
        {
            get { return _onPointerEnter; }
            set { _onPointerEnter = value; }
        }

        [System.Serializable]
        public class PointerEnterEvent : UnityEvent<PointerEventData>
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Runs whenever the pointer moves over this object's area, calling persistent and
            // runtime listeners in turn with the same event data.
            _onPointerEnter.Invoke(eventData);
        }

        public void AddListener(UnityAction<PointerEventData> action)
        {
            _onPointerEnter.AddListener(action);
        }

        public void RemoveListener(UnityAction<PointerEventData> action)
        {
            _onPointerEnter.RemoveListener(action);
        }

        public static PointerEnterEventListener Get(GameObject go)
        {
            PointerEnterEventListener listener = go.GetComponent<PointerEnterEventListener>();
            if (listener == null) listener = go.AddComponent<PointerEnterEventListener>();
            return listener;
        }
    }
}
