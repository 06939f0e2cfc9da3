using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Architecture.Sessions;

/// <summary>
/// Maintains round robin collections keyed by connection
/// </summary>
public interface ISessionCoordinators : IDisposable, IEnumerable<ISessionCoordinator>
{
    /// <summary>
    /// Returns the session coordinator for the given connection.
    /// </summary>
    ISessionCoordinator this[IConnection key]
    {
        get;
    }
}
