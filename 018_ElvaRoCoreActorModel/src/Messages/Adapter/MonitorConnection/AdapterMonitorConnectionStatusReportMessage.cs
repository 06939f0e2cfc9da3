using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.MonitorConnection;

/// <summary>
/// Represents the status report message for a connection.
/// </summary>
/// <remarks>
/// Initializes a new instance of the <see cref="AdapterMonitorConnectionStatusReportMessage"/> class.
/// </remarks>
/// <param name="connectionStatus">The connection status.</param>
internal class AdapterMonitorConnectionStatusReportMessage(ConnectionStatus connectionStatus) : MessageBase
{

    /// <summary>
    /// Gets the connection status.
    /// </summary>
    public ConnectionStatus ConnectionStatus { get; } = connectionStatus;
}
