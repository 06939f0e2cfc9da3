/*
 * Groups ISO 15765 network-layer and application-layer settings on top of the general
 * communication settings contract.
 */
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

namespace Torronix.ApciPlus.Communication.Iso15765
{
    public interface IIso15765Settings : ICommunicationSettings
    {
        Iso15765NetworkLayerSettings NetworkLayerSettings { get; }

        Iso15765ApplicationLayerSettings ApplicationLayerSettings { get; }
    }
}
