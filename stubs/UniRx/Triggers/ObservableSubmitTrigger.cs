// Stand-in for UniRx (Reactive Extensions for Unity): the component that raises a UI object's submit events.
using System;
using System.Reactive.Subjects;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public class ObservableSubmitTrigger : MonoBehaviour, ISubmitHandler
    {
        readonly Subject<BaseEventData> _onSubmit = new Subject<BaseEventData>();

        public void OnSubmit(BaseEventData eventData)
        {
            _onSubmit.OnNext(eventData);
        }

        internal IObservable<BaseEventData> OnSubmitAsObservable()
        {
            return _onSubmit;
        }
    }
}
