// Stand-in for UniRx (Reactive Extensions for Unity): passes a System.Reactive observer on as a UniRx one.
namespace UniRx
{
    internal sealed class Observer<T> : IObserver<T>
    {
        readonly System.IObserver<T> _inner;

        internal Observer(System.IObserver<T> inner)
        {
            _inner = inner;
        }

        public void OnNext(T value)
        {
            _inner.OnNext(value);
        }

        public void OnError(System.Exception error)
        {
            _inner.OnError(error);
        }

        public void OnCompleted()
        {
            _inner.OnCompleted();
        }
    }
}
