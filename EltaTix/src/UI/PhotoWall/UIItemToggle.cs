using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix.UI.PhotoWall
{
    /// <summary>
    /// One entry of a drop-down panel: shows on/off through the Toggle on its object and reports
    /// its id when clicked.
    /// </summary>
    class UIItemToggle : MonoBehaviour, IPointerClickHandler
    {
        public UnityAction<int> onPointerClickEvent;

        private int _id;

        public static UIItemToggle AddComponentIn(Transform target, int id)
        {
            UIItemToggle itemToggle = target.GetOrAddComponent<UIItemToggle>();
            itemToggle._id = id;
            return itemToggle;
        }

        public void Turn(bool isOn)
        {
            Toggle toggle = GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = isOn;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onPointerClickEvent != null)
            {
                onPointerClickEvent(_id);
            }
        }
    }
}
