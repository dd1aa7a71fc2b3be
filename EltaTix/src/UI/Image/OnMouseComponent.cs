/*
 * Adds a MonoBehaviour that forwards Unity pointer-down and pointer-up events on a target to
 * optional callbacks. AddComponentIn attaches the component and stores both callbacks; a null
 * callback makes the matching event do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SylaTec;
using System;

namespace EltaTix.UI.Image
{
    //mouse down&up event
    public class OnMouseComponent : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        Action<PointerEventData> onPointerUp;
        Action<PointerEventData> onPointerDown;

        /// <summary>
        /// The callbacks are only set here; the component has no member for changing them later.
        /// </summary>
        public static void AddComponentIn(Transform target, Action<PointerEventData> onPointerUp = null,
            Action<PointerEventData> onPointerDown = null)
        {
            OnMouseComponent onMouseComponent = target.AddComponent<OnMouseComponent>();
            onMouseComponent.onPointerDown = onPointerDown;
            onMouseComponent.onPointerUp = onPointerUp;
        }

        #region Inherit From IPointerDownHandler
        public void OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown != null)
                onPointerDown(eventData);
        }
        #endregion

        #region Inherit From IPointerUpHandler
        public void OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp != null)
                onPointerUp(eventData);
        }
        #endregion
    }
}
