// Stand-in for Unity's engine (UnityEngine.dll): IEventSystemHandler, the base of the event handler interfaces
namespace UnityEngine.EventSystems
{
    public partial interface IEventSystemHandler
    {
    }
}
