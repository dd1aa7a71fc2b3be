// Stand-in for UniRx (Reactive Extensions for Unity): the trigger observables of UI objects.
using System;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        // The submit events the event system sends to the object, through a trigger added to it.
        public static IObservable<BaseEventData> OnSubmitAsObservable(this UIBehaviour component)
        {
            var trigger = component.GetComponent<ObservableSubmitTrigger>();
            if (trigger == null)
                trigger = component.gameObject.AddComponent<ObservableSubmitTrigger>();
            return trigger.OnSubmitAsObservable();
        }
    }
}
