/*
 * A UI toggle that also raises OnPointDown and sets isPressed on each pointer press, carries an
 * ActionData payload, and shows its one-based position as both its GameObject name and its child
 * label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PriviZo.ActionComponent;

namespace EltaTix
{
    public class ActionItem : Toggle, System.IDisposable
    {
        public int Index { get; private set; }

        public ActionData Data
        {
            get;
            set;
        }

        public UnityEngine.Events.UnityEvent OnPointDown;

        override public void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            OnPointDown?.Invoke();
            isPressed = true;
        }

        public void SetIndex(int index)
        {
            Index = index;
            // The first Text found, inactive children included, gets the label; index 0 shows as
            // "1".
            name = GetComponentInChildren<Text>(true).text = (index + 1).ToString();
        }

        public bool isPressed = false;

        public void Dispose()
        {
            // Destroys at once rather than at the end of the frame.
            GameObject.DestroyImmediate(gameObject);
        }
    }
}
