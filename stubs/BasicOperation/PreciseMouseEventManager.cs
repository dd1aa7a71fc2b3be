// Stand-in for BasicOperation (the editor's operation library): whether dragging an object's handler moves it.
namespace BasicOperation
{
    public class PreciseMouseEventManager
    {
        private static PreciseMouseEventManager _instance;

        public static PreciseMouseEventManager Instance
        {
            get { return _instance ?? (_instance = new PreciseMouseEventManager()); }
        }

        public bool EventHandlerDragEnabled { get; set; } = true;
    }
}
