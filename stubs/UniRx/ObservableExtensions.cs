// Stand-in for UniRx (Reactive Extensions for Unity): subscribing with delegates.
using System;

namespace UniRx
{
    public static class ObservableExtensions
    {
        // An error with no onError handler is thrown.
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return System.ObservableExtensions.Subscribe(source, onNext, onError);
        }
    }
}
