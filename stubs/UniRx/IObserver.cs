// Stand-in for UniRx (Reactive Extensions for Unity): the observer that Observable.Create hands to its subscribe function.
namespace UniRx
{
    public interface IObserver<T> : System.IObserver<T>
    {
    }
}
