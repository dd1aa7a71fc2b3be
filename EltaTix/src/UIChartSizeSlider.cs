/*
 * A Slider that keeps its normal pointer handling and then raises two UnityEvents, so listeners
 * can react when a press on the slider starts and ends.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.ActionComponent;
using PriviZo.ThreeDChart;
using LordeMex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace EltaTix
{
    public class UIChartSizeSlider : Slider
    {
        public UnityEvent OnPointerDownEvent;
        public UnityEvent OnPointerUpEvent;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            // Invoked after the base handler, so listeners see the value the press has already
            // set.
            OnPointerDownEvent.Invoke();
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            OnPointerUpEvent.Invoke();
        }
    }
}
