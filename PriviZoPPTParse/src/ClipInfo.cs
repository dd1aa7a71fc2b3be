namespace PriviZo.PPTParse
{
    /// <summary>
    /// The trimming of a video or sound.
    /// </summary>
    public class ClipInfo
    {
        public ClipContent clipContent = new ClipContent();
    }
}
