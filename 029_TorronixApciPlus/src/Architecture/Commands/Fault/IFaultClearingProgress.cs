using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.Fault;

/// <summary>
/// Progress of the fault clearing of one node.
/// </summary>
public interface IFaultClearingProgress : INodable
{
}
