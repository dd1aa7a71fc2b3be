// Stand-in for UniRx (Reactive Extensions for Unity): the schedulers the scripts name.
namespace UniRx
{
    public static class Scheduler
    {
        public static readonly IScheduler ThreadPool = new RxScheduler(System.Reactive.Concurrency.ThreadPoolScheduler.Instance);
    }
}
