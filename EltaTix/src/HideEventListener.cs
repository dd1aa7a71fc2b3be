/*
 * Fires a UnityEvent whenever this component or its GameObject is disabled, so other code can
 * react to it being hidden; Get finds or adds the component so callers can subscribe without prior
 * setup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace EltaTix
{
    public class HideEventListener : MonoBehaviour
    {
        
        /// <summary>
        /// Keeps listeners saved under the older field name when existing scenes and prefabs load.
        /// </summary>
        [FormerlySerializedAs("onHide")]
        [SerializeField]
        private UnityEvent _onHide = new UnityEvent();

        public UnityEvent onHide { get => _onHide; set => _onHide = value; }

        private void OnDisable()
        {
            _onHide.Invoke();
        }

        public void AddListener(UnityAction action)
        {
            _onHide.AddListener(action);
        }

        public void RemoveListener(UnityAction action)
        {
            _onHide.RemoveListener(action);
        }

        public static HideEventListener Get(GameObject go)
        {
            HideEventListener listener = go.GetComponent<HideEventListener>();
            // Adds the component on first request, so repeated calls reuse one instance per
            // GameObject.
            if (listener == null) listener = go.AddComponent<HideEventListener>();
            return listener;
        }

    }
}
