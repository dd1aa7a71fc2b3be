namespace PriviZo.PPTParse
{
    /// <summary>
    /// Whether a medium is trimmed, and where it starts and ends.
    /// </summary>
    public class ClipContent
    {
        public bool is_cut;
        public float cut_st;
        public float cut_end;
    }
}
