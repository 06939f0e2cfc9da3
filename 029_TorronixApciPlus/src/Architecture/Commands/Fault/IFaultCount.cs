/*
 * Pairs a node id with a fault count held as a ushort, so at most 65535.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.Fault;

public interface IFaultCount
{
	INodeId NodeId { get; }
	ushort Count { get; }
}
