// Stand-in for BasicOperation (the editor's operation library): the layer masks of selectable and unselectable objects.
namespace BasicOperation
{
    public class TagLayerManager
    {
        private static TagLayerManager _instance;

        public static TagLayerManager Instance
        {
            get { return _instance ?? (_instance = new TagLayerManager()); }
        }

        public int SelectableLayerBinary { get; set; }
        public int UnSelectableLayerBinary { get; set; }
    }
}
