namespace PriviZo.PPTParse
{
    /// <summary>
    /// A parsed slide: its size and the picture of the whole slide.
    /// </summary>
    public class LOSlidePageData
    {
        public float Width;
        public float Height;
        public string pageImageFilePath;
    }
}
