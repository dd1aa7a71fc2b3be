using UnityEngine.EventSystems;
using UnityEngine;

using System;

namespace EltaTix
{
    public class DropdownToggle : UnityEngine.UI.Toggle
    {
        public Action<PointerEventData, UnityEngine.UI.Toggle> onMouseEnter;
        public Action<PointerEventData, UnityEngine.UI.Toggle> onMouseExit;
        /// <summary>
        /// Raised only for axis navigation, not for pointer or other selection.
        /// </summary>
        public Action<UnityEngine.UI.Toggle> onNavigationEnter;
        public Action<UnityEngine.UI.Toggle> OnNavigationExit;

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            onMouseEnter?.Invoke(eventData, this);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            // Clearing the selection on pointer exit deselects this toggle; that call carries
            // pointer data, not AxisEventData, so the navigation branch of OnDeselect does not run
            // for it.
            EventSystem.current.SetSelectedGameObject(null,eventData);
            onMouseExit?.Invoke(eventData, this);
        }

        //导航移动，下拉框的格子
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (eventData is AxisEventData)
            {
                onNavigationEnter?.Invoke(this);
            }
        }

        //导航移动，处理其他 item 的 LocalState 为 Normal
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            if (eventData is AxisEventData)
            {
                // A synthetic pointer exit clears this toggle's highlight and that of any
                // MultiSelectBehaviour parts, since navigation leaves without a real pointer
                // event.
                PointerEventData _pointerEventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                base.OnPointerExit(_pointerEventData);

                //多选被使用
                MultiSelectBehaviour[] multiSelectBehaviours = GetComponents<MultiSelectBehaviour>();
                // GetComponents returns an empty array when there are none, so the loop simply
                // does nothing then.
                if (multiSelectBehaviours != null)
                {
                    for (int i = 0; i < multiSelectBehaviours.Length; i++)
                    {
                        multiSelectBehaviours[i].OnDeselect(eventData);
                        multiSelectBehaviours[i].OnPointerExit(_pointerEventData);
                    }
                }

                OnNavigationExit?.Invoke(this);
            }
        }

    }
}
