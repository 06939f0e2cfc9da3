/*
 * Session target for a single node, sent physically to that node's address, which also keeps the
 * node identity for later lookup.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Sessions;

internal class NodeSessionTarget : SessionTarget
{
    /// <summary>
    /// Identity of the addressed node; its PhysicalAddress is the one given to the base
    /// constructor.
    /// </summary>
    internal ITea2PlusNodeId nodeId;

    public NodeSessionTarget(IConnection connection, ITea2PlusNodeId nodeId) 
        : base(connection, TAType.Physical, nodeId.PhysicalAddress)
    {
        this.nodeId = nodeId;
    }
}
