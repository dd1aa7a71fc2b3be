// Stand-in for UniRx (Reactive Extensions for Unity): a System.Reactive scheduler behind UniRx's IScheduler.
namespace UniRx
{
    internal sealed class RxScheduler : IScheduler
    {
        internal readonly System.Reactive.Concurrency.IScheduler Inner;

        internal RxScheduler(System.Reactive.Concurrency.IScheduler inner)
        {
            Inner = inner;
        }
    }
}
