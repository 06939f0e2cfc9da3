using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.MonitorConnection;

/// <summary>
/// Represents the status change message for a connection.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="AdapterMonitorConnectionStatusChangedMessage"/> class.
/// </remarks>
/// <param name="connectionStatus">The connection status.</param>
internal class AdapterMonitorConnectionStatusChangedMessage(ConnectionStatus connectionStatus) : MessageBase
{
    /// <summary>
    /// Gets the connection status.
    /// </summary>
    public ConnectionStatus ConnectionStatus { get; } = connectionStatus;
}
