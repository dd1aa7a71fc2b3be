namespace PriviZo.PPTParse
{
    /// <summary>
    /// An element with a hyperlink.
    /// </summary>
    public interface IHyperlinker
    {
        HyperlinkInfo HyperlinkInfo { get; }
    }
}
