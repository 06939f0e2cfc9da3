namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     Represents the status of the adapter's connection.
/// </summary>
public enum ConnectionStatus
{
    /// <summary>
    ///     Indicates that the adapter is currently connected.
    /// </summary>
    Connected = 0,

    /// <summary>
    ///     Indicates that the adapter is currently disconnected.
    /// </summary>
    Disconnected = 1,

    /// <summary>
    ///     Indicates that the adapter is in the process of reconnecting.
    /// </summary>
    Reconnecting = 2
}
