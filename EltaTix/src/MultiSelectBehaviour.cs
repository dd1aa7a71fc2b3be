using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Lets a button stay one of several selected buttons: leaving or deselecting it is passed on
    /// by its owner, and a button that turns non-interactable gives up the selection.
    /// </summary>
    public class MultiSelectBehaviour : MonoBehaviour, IPointerExitHandler, IDeselectHandler
    {
        public void OnPointerExit(PointerEventData eventData)
        {
            RefreshSelectionState();
        }

        public void OnDeselect(BaseEventData eventData)
        {
            RefreshSelectionState();
        }

        public void RefreshSelectionState()
        {
            Selectable selectable = GetComponent<Selectable>();
            EventSystem eventSystem = EventSystem.current;
            if (selectable != null && !selectable.interactable && eventSystem != null
                && eventSystem.currentSelectedGameObject == gameObject)
            {
                eventSystem.SetSelectedGameObject(null);
            }
        }
    }
}
