namespace RallaTor.Scripts.Core.Coder
{
    /// <summary>
    /// Turns a remembered password into the text stored in Login.dat and back.
    /// </summary>
    public interface ICoder
    {
        string Encode(string text);

        string Decode(string text);
    }
}
