namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     Represents the types of connection mode available for the adapter.
/// </summary>
public enum ConnectionModeType
{
    /// <summary>
    ///     Indicates that the connection is part of a standard group of connections.
    /// </summary>
    TorronixGroup = 0,

    /// <summary>
    ///     Indicates that the connection is part of a group of connections, but without specific Torronix configurations.
    /// </summary>
    NonTorronixGroup = 1,

    /// <summary>
    ///     Indicates a standalone connection within the standard group configuration.
    /// </summary>
    StandaloneTorronixGroup = 2,

    /// <summary>
    ///     Indicates a standalone connection outside of the standard group configuration.
    /// </summary>
    StandaloneNonTorronixGroup = 3
}
