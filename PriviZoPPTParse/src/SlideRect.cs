namespace PriviZo.PPTParse
{
    /// <summary>
    /// An element's box on the slide.
    /// </summary>
    public class SlideRect
    {
        public float x;
        public float y;
        public float width;
        public float height;
    }
}
