namespace PriviZo.PPTParse
{
    /// <summary>
    /// An element the parser hands over as a binary drawing (Base64) for the renderer.
    /// </summary>
    public interface IBinaryInfo
    {
        string BinaryData { get; }
    }
}
