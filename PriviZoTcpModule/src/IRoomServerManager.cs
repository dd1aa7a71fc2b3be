/*
 * Declares lifecycle, incoming-message update and data-sending operations for a room server
 * manager.
 */
namespace PriviZo.TcpModule
{
    public interface IRoomServerManager
    {
        void Init();
        void Dispose();
        void UpdateReceiveMessage();
        void SendData(SendDataHeaderInfo headInfo);
    }
}
