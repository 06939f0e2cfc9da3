/*
 * A node request filter that holds a settable list of node ids.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.NodeRequest;

public interface INodeIdFilter : INodeRequestFilter
{
	IList<INodeId> Nodes { get; set; }
}
