/*
 * Contract with a Record call plus queries for change and network presence.
 */
namespace SylaTec
{
    public interface INetworkChecker
    {
        void Record();
        bool HasChanged();
        bool HasNetwork();
    }
}
