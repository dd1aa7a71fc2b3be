/*
 * Forwards Unity pointer click, enter and exit events on this object to optional callbacks,
 * passing the handler itself on click and enter so a listener can read the index stored through
 * SetIndex.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace EltaTix
{
    class PreviewItemHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public UnityAction<PreviewItemHandler> onPointerClick;
        public UnityAction<PreviewItemHandler> onPointerEnter;
        /// <summary>
        /// Unlike the other two callbacks, exit passes no handler.
        /// </summary>
        public UnityAction onPointerExit;
        /// <summary>
        /// Stays 1 until SetIndex is called, and any value is stored without a range check.
        /// </summary>
        int index = 1;

        public void OnPointerClick(PointerEventData eventData)
        {
            // An unassigned callback makes the event a no-op.
            if (onPointerClick != null)
                onPointerClick(this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (onPointerEnter != null)
                onPointerEnter(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (onPointerExit != null)
                onPointerExit();
        }

        public void SetIndex(int index)
        {
            this.index = index;
        }

        public int GetIndex()
        {
            return index;
        }
    }
}
