// Stand-in for UniRx (Reactive Extensions for Unity): the observables and operators the scripts use, handed on to System.Reactive.
using System;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return Rx.Create<T>(o => subscribe(new Observer<T>(o)));
        }

        // One value (0) after dueTime of game time, raised on the main thread.
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Rx.Timer(dueTime, MainThreadDispatcher.Scheduler);
        }

        // Runs the function on the thread pool and gives its result.
        public static IObservable<T> Start<T>(Func<T> function)
        {
            return Rx.Start(function, System.Reactive.Concurrency.ThreadPoolScheduler.Instance);
        }

        // A value at each frame's Update, counting from 0.
        public static IObservable<long> EveryUpdate()
        {
            MainThreadDispatcher.Initialize();
            return Rx.Create<long>(o => MainThreadDispatcher.AddUpdate(o));
        }

        public static IObservable<T> SubscribeOn<T>(this IObservable<T> source, IScheduler scheduler)
        {
            return Rx.SubscribeOn(source, ((RxScheduler)scheduler).Inner);
        }

        public static IObservable<T> SubscribeOnMainThread<T>(this IObservable<T> source)
        {
            return Rx.SubscribeOn(source, MainThreadDispatcher.Scheduler);
        }

        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return Rx.ObserveOn(source, MainThreadDispatcher.Scheduler);
        }
    }
}
