/*
 * Node status: the node id through INodable, plus a nullable exception.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.Fault;

public interface INodeStatus : INodable
{
	Exception? Error { get; }
}
