/*
 * Node contract extended with the ECU identification data for the node.
 */
using Torronix.ApciPlus.Architecture.Entities;
using static Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.NodeProperties;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

public interface INodeEx : INode
{
    IEcuIdentification Identification { get; }
}
