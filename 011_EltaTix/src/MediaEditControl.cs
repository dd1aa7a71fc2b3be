namespace EltaTix
{
    /// <summary>
    /// Edit side of the video items: bound to the video toolbar while it is open.
    /// </summary>
    [Autofac.Register(Singleton = true)]
    public class MediaEditControl
    {
        private VideoMenuBar _menuBar;

        public void Init(VideoMenuBar menuBar)
        {
            _menuBar = menuBar;
        }

        public void Release()
        {
            _menuBar = null;
        }
    }
}
