namespace PriviZo.PPTParse
{
    // Whether an element is flipped left-right and/or upside down.
    public class MirrorInfo
    {
        public bool horizontal;
        public bool vertical;
    }
}
