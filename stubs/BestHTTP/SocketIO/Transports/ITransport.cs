// Stand-in for BestHTTP (BestHTTP.dll): the name the first commit's SocketIO.IManager refers to; nothing uses Socket.IO.
namespace BestHTTP.SocketIO.Transports
{
    internal interface ITransport
    {
    }
}
