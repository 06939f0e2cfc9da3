/*
 * Lets application-layer code send network-layer requests and share one set of synchronization
 * objects and one error lookup.
 */
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    interface INetworkLayerProvider
    {
        void SendRequest(MessageType messageType, AI ai, byte[] messageData, uint length);

        IReadErrorable ReadErrorable { get; }

        /// <summary>
        /// This is a System.Threading.Lock, so a lock statement on it uses the type's scoped enter
        /// and exit.
        /// </summary>
        System.Threading.Lock syncObject { get; }

        LoggingSemaphore FunctionalSynchronization { get; }

        FifoGate RequestSynchronization { get; }
    }
}
