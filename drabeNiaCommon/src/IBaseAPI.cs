namespace drabeNia.Common
{
    /// <summary>
    /// The host's API handed to the weather managers; it declares no members.
    /// </summary>
    public interface IBaseAPI
    {
    }
}
