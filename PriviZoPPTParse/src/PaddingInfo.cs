namespace PriviZo.PPTParse
{
    /// <summary>
    /// The inner margins of an element's text box.
    /// </summary>
    public class PaddingInfo
    {
        public float paddingLeft;
        public float paddingTop;
        public float paddingRight;
        public float paddingBottom;
    }
}
