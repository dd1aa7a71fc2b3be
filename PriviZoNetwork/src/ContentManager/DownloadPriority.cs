/*
 * Four priority levels whose values rise from Low (-1) to Super (2).
 */
namespace PriviZo.Network.ContentManager
{
    public enum DownloadPriority
    {
        Low = -1,
        Middle = 0,
        High = 1,
        Super = 2,
    }
}
