/*
 * Counts faults for one node. The count starts at the given value and changes only through the
 * internal Increment, while the interface exposes the node id as INodeId.
 */
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.Fault
{
  public class Tea2PlusFaultCount : IFaultCount
  {
    public Tea2PlusFaultCount(Tea2PlusNodeId nodeId, ushort count)
    {
      NodeId = nodeId;
      Count = count;
    }

    INodeId IFaultCount.NodeId => NodeId;

    public Tea2PlusNodeId NodeId { get; }

    public ushort Count { get; private set; }

    internal void Increment()
    {
      Count++;
    }
  }
}
