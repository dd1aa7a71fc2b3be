using System;
using UniRx;

namespace ResClassify.Scripts.Adapter
{
    public static class ObservableLifecycleExtensions
    {
        /// <summary>
        /// Hands the answers on in the main thread's frame loop, where the scene's objects may be
        /// touched.
        /// </summary>
        public static IObservable<T> BindLifecycle<T>(this IObservable<T> source)
        {
            return source.ObserveOnMainThread();
        }
    }
}
