using System;

namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     An interface for describing the readout of a connection, containing the status of the connection.
/// </summary>
public interface IMonitorConnectionReadout : IEquatable<IMonitorConnectionReadout>
{
    /// <summary>
    ///     Gets the connection status.
    /// </summary>
    ConnectionStatus ConnectionStatus { get; }
}
