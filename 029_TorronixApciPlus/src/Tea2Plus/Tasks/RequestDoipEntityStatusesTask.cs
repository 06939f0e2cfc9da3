/*
 * Asks each DoIP entity found earlier for its entity status over UDP and keeps one reply per IP
 * address. The base class gets IPv4 and IPv6 flags computed from the entities' addresses.
 * ExecuteRequest sends one status request per entity. HandleUdpResponse stores the matching
 * replies, and GetResult exposes them.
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
    internal class RequestDoipEntityStatusesTask : DoipUdpTask
    {
        private readonly IDoipAdapter adapter;
        private readonly IList<IDoipEntity> foundDoipEntities;

        private Dictionary<IPAddress, DoipEntityStatusResponse> foundEntityStatuses = new();

        /// <summary>
        /// GetIps projects the same entity list for both IsIpV4 and IsIpV6, so the two flags
        /// describe the same set of addresses.
        /// </summary>
        public RequestDoipEntityStatusesTask(IDoipAdapter adapter, int commandTimeout, IList<IDoipEntity> foundDoipEntities, int priority)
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
                adapter.RequestEntityStatus(foundDoipEntity.Ip);
            }
        }

        public override void HandleUdpResponse(IDoipAdapter sender, DoipReceivedMessage message)
        {
            // Replies of any other message type are skipped.
            if (message.ResponseMessage is DoipEntityStatusResponse response)
            {
                // Only the first status from an IP address is kept. Without this check,
                // Dictionary.Add would throw on a second reply from the same address.
                if (!foundEntityStatuses.Any(e => e.Key.Equals(message.IpAddress)))
                {
                    foundEntityStatuses.Add(message.IpAddress, response);
                }
            }
        }

        /// <summary>
        /// The returned dictionary is the task's own instance, so it keeps growing if more replies
        /// are handled after this call.
        /// </summary>
        public IDictionary<IPAddress, DoipEntityStatusResponse> GetResult()
        {
            return foundEntityStatuses;
        }
    }
}
