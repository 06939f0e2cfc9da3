namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     An enum for the status of a process running on the adapter.
/// </summary>
public enum ProcessStatus
{
    /// <summary>
    ///     The status is unknown.
    /// </summary>
    Unknown = 0,

    /// <summary>
    ///     The process is running.
    /// </summary>
    Running = 1,

    /// <summary>
    ///     The process is not running.
    /// </summary>
    NotRunning = 2,

    /// <summary>
    ///     The process is not found.
    /// </summary>
    NotFound = 3
}
