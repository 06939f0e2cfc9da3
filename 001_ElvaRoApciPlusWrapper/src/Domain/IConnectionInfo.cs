/*
 * The connection's status and description, with a reference back to the connection and its
 * carrier.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IConnectionInfo
    {
        bool IsConnected { get; }
        string Description { get; }
        IConnection Connection { get; }
        ICarrier Carrier { get; }
    }
}
