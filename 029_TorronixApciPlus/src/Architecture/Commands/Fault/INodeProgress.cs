/*
 * Adds an integer progress percentage to a node status and its error.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.Fault;

public interface INodeProgress : INodeStatus
{
	int ProgressPercentage { get; }
}
