// Stand-in for Unity's engine (UnityEngine.dll): Navigation, how a selectable is reached with the arrow keys
namespace UnityEngine.UI
{
    public partial struct Navigation
    {
        [System.Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }

        public static Navigation defaultNavigation
        {
            get { return new Navigation { mode = Mode.Automatic }; }
        }
    }
}
