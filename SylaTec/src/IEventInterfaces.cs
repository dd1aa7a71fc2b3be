namespace SylaTec
{
    /// <summary>
    /// The base of the page and item event handlers that ExecuteEvents sends to.
    /// </summary>
    public interface IEventInterfaces
    {
    }
}
