namespace PriviZo.PPTParse
{
    /// <summary>
    /// An element that holds text.
    /// </summary>
    public interface ITexter
    {
        TextStandardInfo TextInfo { get; }
    }
}
