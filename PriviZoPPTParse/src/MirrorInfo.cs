namespace PriviZo.PPTParse
{
    /// <summary>
    /// Whether an element is flipped left-right and/or upside down.
    /// </summary>
    public class MirrorInfo
    {
        public bool horizontal;
        public bool vertical;
    }
}
