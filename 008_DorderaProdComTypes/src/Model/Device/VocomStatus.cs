namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     An enum describing the Vocom adapter status.
/// </summary>
public enum VocomStatus
{
    /// <summary>
    ///     Adapter is currently booting.
    /// </summary>
    Booting = 0,

    /// <summary>
    ///     Adapter ready to perform operations.
    /// </summary>
    Idle = 1,

    /// <summary>
    ///     Adapter is running update manager to process package updates.
    /// </summary>
    Update = 2,

    /// <summary>
    ///     Adapter is currently diagnosing a vehicle.
    /// </summary>
    Diagnosis = 3,

    /// <summary>
    ///     Device currently is in self diagnose mode.
    /// </summary>
    Selfdiag = 4,

    /// <summary>
    ///     SOVD back end is authenticated towards device.
    /// </summary>
    Authenticated = 5,

    /// <summary>
    ///     Tough devices shuts down.
    /// </summary>
    Update2 = 6,

    /// <summary>
    ///     Connector and dongle is not paired with any inviting device.
    /// </summary>
    Unpaired = 7,

    /// <summary>
    ///     Device paired with inviting device.
    /// </summary>
    Invited = 8
}
