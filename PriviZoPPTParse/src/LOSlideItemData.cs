namespace PriviZo.PPTParse
{
    /// <summary>
    /// One element of a parsed slide: its id in the slide XML, its box and turn (degrees), its
    /// placeholder class ("title", "footer", ...) and the editor's own data saved with it.
    /// </summary>
    public class LOSlideItemData
    {
        public string xmlId;
        public SlideRect rect = new SlideRect();
        public float rotation;
        public string presentationClass;
        public string NdE3dStr;
    }
}
