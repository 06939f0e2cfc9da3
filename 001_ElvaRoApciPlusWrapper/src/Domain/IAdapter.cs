/*
 * Contract for a disposable adapter that gives default settings per protocol and opens and closes
 * connections.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public interface IAdapter : IDisposable
{
    string Name { get; }

    string Description { get; }

    IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol);

    IConnection Connect(IProtocol protocol, IAdapterSettings settings);

    void Disconnect(IConnection connection);

    /// <summary>
    /// The default body throws NotSupportedException naming the adapter; only adapters that
    /// override it accept connection settings.
    /// </summary>
    IConnection Connect(IConnectionSettings connectionSettings) =>
        throw new NotSupportedException($"Adapter '{Name}' does not support DoIP connections.");
}
