namespace PriviZo.PPTParse
{
    /// <summary>
    /// A hyperlink of the slide: its action ("ppaction://hlinkfile", ...), target and tip.
    /// </summary>
    public class HyperlinkInfo
    {
        public string action;
        public string target;
        public string tooltip;
    }
}
