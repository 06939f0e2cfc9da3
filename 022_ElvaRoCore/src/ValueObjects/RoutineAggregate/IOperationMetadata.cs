namespace ElvaRo.Core.ValueObjects.RoutineAggregate;

/// <summary>
/// Metadata for device operations considering asynchronous execution and automatic stop.
/// </summary>
public interface IOperationMetadata
{
    /// <summary>
    /// Indicates whether the device supports truly asynchronous operations (non-blocking).
    /// E.g., protocol queues commands and processes them in the background over multiple read cycles.
    /// </summary>
    bool IsAsynchronous { get; }

    /// <summary>
    /// Indicates if the operation must be explicitly stopped by calling StopContinuousRead().
    /// E.g., continuous measurements or operations with multiple response packets.
    /// </summary>
    bool IsAutomaticStop { get; }
}
