namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     Represents the type of Vocom device.
/// </summary>
public enum Vocom2Type
{
    /// <summary>
    ///     Device type: SF2 Robust.
    /// </summary>
    Tough = 0,

    /// <summary>
    ///     Device type: SF2 USB.
    /// </summary>
    Dongle = 1,

    /// <summary>
    ///     Device type: SF2 Connector.
    /// </summary>
    Tgw = 2
}
