// Stand-in for UniRx (Reactive Extensions for Unity): a value whose subscribers get the current value at once and each change after.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>
    {
        readonly BehaviorSubject<T> _subject;

        public ReactiveProperty(T initialValue)
        {
            _subject = new BehaviorSubject<T>(initialValue);
        }

        // Setting the value it already holds notifies no one.
        public T Value
        {
            get { return _subject.Value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_subject.Value, value))
                    _subject.OnNext(value);
            }
        }

        public IDisposable Subscribe(System.IObserver<T> observer)
        {
            return _subject.Subscribe(observer);
        }
    }
}
