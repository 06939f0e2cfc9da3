namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     Represents the types of connection available.
/// </summary>
public enum ConnectionType
{
    /// <summary>
    ///     Indicates that the connection is online.
    /// </summary>
    Online = 0,

    /// <summary>
    ///     Indicates that the connection is offline.
    /// </summary>
    Offline = 1
}
