/*
 * Copies the socket counts, maximum data size and node type from a DoIP entity status response.
 * MaxDataSize is nullable, and the setters are internal so only this assembly can change the
 * values after construction.
 */
using Torronix.ApciPlus.DoIP.Iso13400.Messages;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class EntityStatus
    {
        public EntityStatus(DoipEntityStatusResponse entityStatusResponse)
        {
            CurrentlyOpenTcpSockets = entityStatusResponse.CurrentlyOpenTcpSockets;
            MaxConcurrentTcpSockets = entityStatusResponse.MaxConcurrentTcpSockets;
            MaxDataSize = entityStatusResponse.MaxDataSize;
            NodeType = entityStatusResponse.NodeType;
        }

        public NodeType NodeType { get; internal set; }

        public uint? MaxDataSize { get; internal set; }

        public byte MaxConcurrentTcpSockets { get; internal set; }

        public byte CurrentlyOpenTcpSockets { get; internal set; }
    }
}
