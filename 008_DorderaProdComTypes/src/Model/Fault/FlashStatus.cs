namespace Dordera.ProdCom.Types.Model.Fault;

/// <summary>
///     An enum describing the flash status of a lamp relevant to a fault.
/// </summary>
public enum FlashStatus
{
    /// <summary>
    ///     Flashing slow
    /// </summary>
    Slow = 0,

    /// <summary>
    ///     Flashing fast
    /// </summary>
    Fast = 1,

    /// <summary>
    ///     Off
    /// </summary>
    Off = 3
}
