namespace ElvaRo.Core.ValueObjects.ProdComAggregate;

/// <summary>
/// Enumeration of the possible states of the network on the vehicle.
/// </summary>
public enum ConnectionStatus
{
    /// <summary>
    /// Connected is zero and so is the default status.
    /// </summary>
    Connected,
    Connecting,
    Disconnected,
    Disconnecting
}
