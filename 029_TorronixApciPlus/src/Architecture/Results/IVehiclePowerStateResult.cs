using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Result of a power state request, carrying the error when the request failed.
/// </summary>
public interface IVehiclePowerStateResult
{
    /// <summary>
    /// Gets a value indicating whether communicating ECUs may be put to sleep
    /// or if they should remain awake
    /// </summary>
    bool ReadyToCommunicate { get; }

    /// <summary>
    /// Gets the power state of the vehicle
    /// </summary>
    IVehiclePowerState PowerState { get; }

    /// <summary>
    /// Set when the request failed; the other properties are then not meaningful.
    /// </summary>
    Exception Error { get; }

    /// <summary>
    /// Gets the node id of the ecu that answers to a stay awake request. When multiple ecus answers
    /// different ready to communicate that would otherwise to to a conflict then select the
    /// best preferred ecu to take the response from
    /// </summary>
    INodeId RespondingNode { get; }

    /// <summary>
    /// Fills a vehicle with the power state
    /// </summary>
    /// <param name="vehicle">Vehicle to fill</param>
    void Fill(IVehicle vehicle);
}
