using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.Fault;

/// <summary>
/// Information about the progress of the activity (clear or get faults).
/// </summary>
public abstract class NodeProgress : NodeStatus
{
    /// <summary>
    /// Passing null as the error means the progress is reported without a failure.
    /// </summary>
    internal NodeProgress(Tea2PlusNodeId nodeId, int progressPercentage) : base(nodeId, null)
    {
        // Stored as given; the range is not checked.
        ProgressPercentage = progressPercentage;
    }
    internal NodeProgress(Tea2PlusNodeId nodeId, int progressPercentage, Exception? error) : base(nodeId, error)
    {
        ProgressPercentage = progressPercentage;
    }

    /// <summary>
    /// The progress in percent.
    /// </summary>
    public int ProgressPercentage { get; }
}
