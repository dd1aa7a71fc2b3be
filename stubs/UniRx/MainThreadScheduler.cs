// Stand-in for UniRx (Reactive Extensions for Unity): the System.Reactive scheduler that runs work on the main thread, in the frame loop's Update.
using System;
using System.Reactive.Disposables;

namespace UniRx
{
    internal sealed class MainThreadScheduler : System.Reactive.Concurrency.IScheduler
    {
        public DateTimeOffset Now
        {
            get { return DateTimeOffset.UtcNow; }
        }

        public IDisposable Schedule<TState>(TState state, Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, TimeSpan.Zero, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action)
        {
            var cancel = new BooleanDisposable();
            var work = new SerialDisposable();
            MainThreadDispatcher.Post((float)dueTime.TotalSeconds, () =>
            {
                if (!cancel.IsDisposed)
                    work.Disposable = action(this, state);
            });
            return new CompositeDisposable(cancel, work);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, dueTime - Now, action);
        }
    }
}
