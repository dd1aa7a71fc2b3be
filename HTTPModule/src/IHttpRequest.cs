namespace HTTPModule
{
    /// <summary>
    /// A request of the HTTP module.
    /// </summary>
    public interface IHttpRequest
    {
        void Send();

        void Abort();
    }
}
