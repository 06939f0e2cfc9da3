namespace ElvaRo.Core.ValueObjects.FaultAggregate;

/// <summary>
/// Represents extended fault data containing timestamp and occurrence information.
/// </summary>
public interface IFaultExtendedData
{
    /// <summary>
    /// Gets the UTC timestamp of the first occurrence of the fault.
    /// </summary>
    public DateTime? UtcTimestampFirstOccurrence { get; }

    /// <summary>
    /// Gets the UTC timestamp of the last occurrence of the fault.
    /// </summary>
    public DateTime? UtcTimestampLastOccurrence { get; }

    /// <summary>
    /// Gets the engine hours at the first occurrence of the fault.
    /// </summary>
    public double? EngineHoursFirstOccurrence { get; }

    /// <summary>
    /// Gets the engine hours at the last occurrence of the fault.
    /// </summary>
    public double? EngineHoursLastOccurrence { get; }

    /// <summary>
    /// Gets the total number of occurrences of the fault.
    /// </summary>
    public int? OccurrenceCount { get; }
}
