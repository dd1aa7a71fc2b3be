/*
 * Extends the legacy InputField with UnityEvents for pointer down, enter and exit, each raised
 * after the base handler has updated the field. It also adds a submit event: each frame, if this
 * field is the selected object and the Submit input button goes down, a coroutine raises onSubmit
 * one frame later.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;


namespace RallaTor.Scripts.View
{
    public class CustomInputField: InputField
    {
        public OnPointerEvent onPointerDown = new OnPointerEvent();
        public OnPointerEvent onPointerEnter = new OnPointerEvent();
        public OnPointerEvent onPointerExit = new OnPointerEvent();

        public OnSubmitEvent onSubmit = new OnSubmitEvent();

        public class OnSubmitEvent : UnityEvent { }

        public class OnPointerEvent : UnityEvent<PointerEventData> { }

        private void Update()
        {
            if (EventSystem.current.currentSelectedGameObject == gameObject && Input.GetButtonDown("Submit"))
            {
                StartCoroutine(Submit());
            }
        }

        IEnumerator Submit()
        {
            // Waiting one frame makes listeners run in the next frame, after the rest of this
            // frame's updates and input handling.
            yield return null;
            onSubmit?.Invoke();
        }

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

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            onPointerDown?.Invoke(eventData);
        }

    }
}
