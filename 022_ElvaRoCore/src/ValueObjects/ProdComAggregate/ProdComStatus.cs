/*
 * Immutable wrapper for a connection status that is fixed at construction.
 */
namespace ElvaRo.Core.ValueObjects.ProdComAggregate;

public class ProdComStatus : IProdComStatus
{
    public ProdComStatus(ConnectionStatus connectionStatus)
    {
        ConnectionStatus = connectionStatus;
    }

    public ConnectionStatus ConnectionStatus { get; }
}
