namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

/// <summary>
/// Status for J1939 protocol.
/// </summary>
public enum J1939Status
{
    /// <summary>
    /// Numbering starts at 1, so zero, the default, names no status.
    /// </summary>
    Active = 1, PreviouslyActive, EmissionRelatedActive, EmissionRelatedPreviouslyActive, EmissionRelatedPending,
    EmissionPermanent, Pending, Permanent
}
