// Stand-in for UniRx (Reactive Extensions for Unity): ready-made disposables.
using System;

namespace UniRx
{
    public static class Disposable
    {
        // Disposing it does nothing.
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;
    }
}
