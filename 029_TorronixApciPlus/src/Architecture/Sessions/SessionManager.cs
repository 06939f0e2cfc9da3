using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Architecture.Sessions;

/// <summary>
/// Handles extended sessions. Includes an high precision timer mechanism for calling functional sessions periodically
/// </summary>
public interface ISessionManager
{
    /// <summary>
    /// Information to be retrieved in threads
    /// </summary>
    TimeMonitor Monitor { get; }

    /// <summary>
    /// One coordinator per connection.
    /// </summary>
    ISessionCoordinators SessionCoordinators { get; }

    /// <summary>
    /// Resets all nodes on the connection through its coordinator.
    /// </summary>
    void ResetAllNodes(IConnection connection, ECUResetSubfunction resetType, bool forceReset);

    /// <summary>
    /// Notifies the manager that the target is leaving its extended session, so the related state
    /// can be released.
    /// </summary>
    void LeavingExtendedSession(IConnection connection, SessionTarget target);
}

/// <summary>
/// Target for a session level
/// </summary>
internal interface ISessionTarget
{
    /// <summary>
    /// Priority orders this target among the others taking part in the same session change.
    /// </summary>
    void Initialize(int priority);
    /// <summary>
    /// Must be given the same priority as the matching Initialize.
    /// </summary>
    void Terminate(int priority);
}
