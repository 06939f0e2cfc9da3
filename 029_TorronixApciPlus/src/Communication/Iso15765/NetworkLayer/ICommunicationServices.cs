/*
 * Network-layer service bundle with connection state, USData and USDataFF services, and maximum
 * message length.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface ICommunicationServices
    {
        bool IsConnected { get; }

        IUSData USData { get; }

        IUSDataFF USDataFF { get; }

        int MaxMessageLength { get; }
    }

}
