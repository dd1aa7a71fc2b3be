namespace PriviZo.PPTParse
{
    /// <summary>
    /// One stop of a gradient: its colour and its place (0 to 1).
    /// </summary>
    public class SingleGradientInfo
    {
        public ColorInfo colorInfo = new ColorInfo();
        public float position;
    }
}
