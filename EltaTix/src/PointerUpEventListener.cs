/*
 * Relays EventSystem pointer-up events on its GameObject to one serializable UnityEvent. Get finds
 * or attaches the component, and AddListener, RemoveListener and the onPointerUp property all act
 * on the event field that OnPointerUp invokes.
 */
namespace EltaTix
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;
    using UnityEngine.Serialization;

    public class PointerUpEventListener : UIBehaviour, IPointerUpHandler
    {
        /// <summary>
        /// FormerlySerializedAs keeps listeners saved under the name "onPointerUp" in existing
        /// scenes and prefabs.
        /// </summary>
        [SerializeField, FormerlySerializedAs("onPointerUp")]
        private PointerUpEvent _onPointerUp = new PointerUpEvent();

        public void AddListener(UnityAction<PointerEventData> action)
        {
            this._onPointerUp.AddListener(action);
        }

        public static PointerUpEventListener Get(GameObject go)
        {
            PointerUpEventListener listener = go.GetComponent<PointerUpEventListener>();
            // Repeated Get calls reuse the first attached instance instead of adding another
            // component.
            if (listener == null)
            {
                listener = go.AddComponent<PointerUpEventListener>();
            }
            return listener;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this._onPointerUp.Invoke(eventData);
        }

        public void RemoveListener(UnityAction<PointerEventData> action)
        {
            this._onPointerUp.RemoveListener(action);
        }

        public PointerUpEvent onPointerUp
        {
            get
            {
                return this._onPointerUp;
            }
            // Assigning replaces the event object, so listeners added earlier no longer fire.
            set
            {
                this._onPointerUp = value;
            }
        }

        /// <summary>
        /// Unity serializes and shows this concrete non-generic subclass in the Inspector.
        /// </summary>
        [Serializable]
        public class PointerUpEvent : UnityEvent<PointerEventData>
        {
        }
    }
}
