// Stand-in for UniRx (Reactive Extensions for Unity): a scheduler to pass to SubscribeOn.
namespace UniRx
{
    public interface IScheduler
    {
    }
}
