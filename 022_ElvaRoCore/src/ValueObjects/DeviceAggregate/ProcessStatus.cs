namespace ElvaRo.Core.ValueObjects.DeviceAggregate;

/// <summary>
/// Represents a ProCom status request. This object contains the status for a specified process.
/// </summary>
public enum ProcessStatus
{
    /// <summary>
    /// Unknown process status
    /// </summary>
    Unknown,

    /// <summary>
    /// Process status is running
    /// </summary>
    Running,

    /// <summary>
    /// Process status detects no running process
    /// </summary>
    NotRunning,

    /// <summary>
    /// Process status is not found
    /// </summary>
    NotFound
}
