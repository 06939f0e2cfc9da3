/*
 * Anything tied to a node exposes that node's id.
 */
namespace Torronix.ApciPlus.Architecture.Entities;

public interface INodable
{
	INodeId NodeId { get; }
}
