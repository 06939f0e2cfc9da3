namespace ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;

/// <summary>
/// The granular lifecycle states of an update package for a vehicle. Governed by OTA Calypso.
/// </summary>
public enum VehicleUpdateState
{
    Pending,
    Delivered,
    Registered,
    Downloading,
    Downloaded,
    Preparing,
    Prepared,
    Executing,
    Installing,
    Deployed,
    Failed,
    Skipped,
    Scrapped,
    RollingBack,
    RollbackOk,
    RollbackFailed,
}

/// <summary>
/// The discrete phases of the update execution process.
/// </summary>
public enum VehicleUpdatePhase
{
    Prepare,
    Execute,
}

/// <summary>
/// The high-level status of a phase's execution.
/// </summary>
public enum VehicleUpdateExecutionStatus
{
    Pending,
    InProgress,
    Failed,
    Completed,
}

/// <summary>
/// Phase and Status describe the native execution, while State carries the finer lifecycle; they
/// are separate values and may be read independently.
/// </summary>
public interface IVehicleUpdateStatus
{
    /// <summary>
    /// Gets the phase the update is currently in.
    /// </summary>
    VehicleUpdatePhase Phase { get; }

    /// <summary>
    /// Gets the execution status of the native phase.
    /// </summary>
    VehicleUpdateExecutionStatus Status { get; }

    /// <summary>
    /// Gets the progress of the native phase out of 100.
    /// </summary>
    uint Progress { get; }

    /// <summary>
    /// Gets the step description of the native phase.
    /// </summary>
    string? Step { get; }

    /// <summary>
    /// Gets the granular Calypso lifecycle state.
    /// </summary>
    VehicleUpdateState State { get; }

    /// <summary>
    /// Gets the error detail if the status is Failed (no format restrictions).
    /// </summary>
    string? ErrorMessage { get; }
}
