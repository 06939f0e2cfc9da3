/*
 * Describes per-connection DoIP state: link state, remote IP and routing activation result. The
 * status collection enumerates these, indexes them by position and gives a bool lookup by IP
 * address.
 */
using System.Collections.Generic;
using System.Net;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;

namespace Torronix.ApciPlus.DoIP
{
    public interface IDoipConnectionStatus
    {
        bool IsConnected { get; }
        IPAddress RemoteIpAddress { get; }
        RoutingActivationResponseCode RoutingActivationStatus { get; }
    }

    public interface IDoipHardwareStatus : IHardwareStatus, IEnumerable<IDoipConnectionStatus>
    {
        new int Count { get; }

        /// <summary>
        /// The new keyword hides the IHardwareStatus indexer, so indexing by position returns the
        /// DoIP-specific status type.
        /// </summary>
        new IDoipConnectionStatus this[int index] { get; }
        bool this[IPAddress ip] { get; }
    }
}
