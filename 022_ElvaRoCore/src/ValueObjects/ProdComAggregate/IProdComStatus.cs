namespace ElvaRo.Core.ValueObjects.ProdComAggregate;

/// <summary>
/// Interface for the response from GetConnectionStatus() in device service.
/// </summary>
public interface IProdComStatus
{
    /// <summary>
    /// Status of the current network on the vehicle.
    /// </summary>
    public ConnectionStatus ConnectionStatus { get; }
}
