/*
 * Adds two callback fields to a Unity UI Button that run after the button's own hover handling
 * when the pointer enters or leaves it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace RallaTor.Scripts.View
{
    public class CustomButton : Button
    {
        /// <summary>
        /// These are plain delegates, not UnityEvents, so they are assigned from code; null means
        /// no listener.
        /// </summary>
        public UnityAction<PointerEventData> onPointerEnter;
        public UnityAction<PointerEventData> onPointerExit;

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            onPointerEnter?.Invoke(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            onPointerExit?.Invoke(eventData);
        }
    }
}
