namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     Represents the type of communication adapter.
/// </summary>
public enum AdapterType
{
    /// <summary>
    ///     Indicates that the adapter is of type Vocom2.
    /// </summary>
    Vocom2 = 0,

    /// <summary>
    ///     Indicates that the adapter is of type Generic RP1210.
    /// </summary>
    GenericRp1210 = 1,

    /// <summary>
    ///     Indicates that the adapter is of type SOVD.
    /// </summary>
    Sovd = 2
}
