/*
 * Asks each DoIP entity found earlier for its diagnostic power mode over UDP and keeps one reply
 * per IP address. The constructor passes the base class the results of IsIpV4 and IsIpV6 over the
 * entities' addresses. ExecuteRequest sends one request per entity. HandleUdpResponse records the
 * matching replies that arrive, and GetResult exposes them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.DoIP.Tasks;
using Torronix.ApciPlus.DoIP.Iso13400;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class RequestDoipDiagnosticPowerModeTask : DoipUdpTask
    {
        private readonly IDoipAdapter adapter;
        private readonly IList<IDoipEntity> foundDoipEntities;

        private Dictionary<IPAddress, DiagnosticPowerModeInformationResponse> foundPowerModes = new();

        /// <summary>
        /// GetIps runs twice over the same list, so both address-family checks see the same
        /// addresses.
        /// </summary>
        public RequestDoipDiagnosticPowerModeTask(IDoipAdapter adapter, int commandTimeout, IList<IDoipEntity> foundDoipEntities, int priority)
            : base(adapter, commandTimeout, IsIpV4(GetIps(foundDoipEntities)), IsIpV6(GetIps(foundDoipEntities)), priority)
        {
            this.adapter = adapter;
            this.foundDoipEntities = foundDoipEntities;
        }

        private static IEnumerable<IPAddress> GetIps(IEnumerable<IDoipEntity> doipEntities)
        {
            return doipEntities.Select(d => d.Ip);
        }

        public override void ExecuteRequest()
        {
            foreach (var foundDoipEntity in foundDoipEntities)
            {
                adapter.RequestPowerMode(foundDoipEntity.Ip);
            }
        }

        public override void HandleUdpResponse(IDoipAdapter sender, DoipReceivedMessage message)
        {
            // Other UDP messages, such as replies to other requests, are ignored here.
            if (message.ResponseMessage is DiagnosticPowerModeInformationResponse response)
            {
                // Only the first reply from an address is stored. The check also stops
                // Dictionary.Add from throwing on a repeated key.
                if (!foundPowerModes.Any(e => e.Key.Equals(message.IpAddress)))
                {
                    foundPowerModes.Add(message.IpAddress, response);
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so replies handled after this call also
        /// show up in it.
        /// </summary>
        public IDictionary<IPAddress, DiagnosticPowerModeInformationResponse> GetResult()
        {
            return foundPowerModes;
        }
    }
}
