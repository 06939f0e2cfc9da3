using Torronix.ApciPlus.Architecture.Commands.Fault;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// One node's fault clearing outcome; Error is null when the clear succeeded.
/// </summary>
public interface IFaultClearingResult : INodeStatus
{
}
