namespace PriviZo.PPTParse
{
    // The inner margins of an element's text box.
    public class PaddingInfo
    {
        public float paddingLeft;
        public float paddingTop;
        public float paddingRight;
        public float paddingBottom;
    }
}
