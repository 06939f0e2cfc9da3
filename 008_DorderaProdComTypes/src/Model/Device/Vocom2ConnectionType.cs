namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     An enum describing the connections type.
/// </summary>
public enum Vocom2ConnectionType
{
    /// <summary>
    ///     Connected to an infrastructure network.
    /// </summary>
    Infra = 0,

    /// <summary>
    ///     Acts as an access point.
    /// </summary>
    AP = 1,

    /// <summary>
    ///     Connected directly via USB.
    /// </summary>
    Direct = 2,

    /// <summary>
    ///     Connected via USB.
    /// </summary>
    Usb = 3,
}
