/*
 * Tracks diagnostic sessions per connection and reacts when a connection leaves the extended
 * session. The constructor creates one session TimeMonitor and shares it with every SessionTarget
 * through static fields. It also hands CreateSession to SessionCoordinators as the factory for
 * node sessions. Leaving an extended session always notifies the security manager first, then
 * clears counters: all of them for a functional target, or just the matching node's counter for a
 * physical target. A connection's coordinators are disposed when that connection raises Closed.
 */
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using Task = System.Threading.Tasks.Task;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using ApplicationLayerSessionTarget = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.SessionTarget;

namespace Torronix.ApciPlus.Tea2Plus.Sessions;

internal class SessionManager : ISessionManager, IMonitorable, ISecurityMonitorable
{
    private readonly ISecurityManager _securityManager;

    internal SessionManager(ISecurityManager securityManager)
    {
        _securityManager = securityManager;
        // Starts with zero points and zero measurements; SessionTarget.InitMonitoring extends it
        // the first time a target is built.
        Monitor = new TimeMonitor(0, 0, "Session management");
        SessionTarget.Monitor = Monitor;
        // Resetting the flag makes the next SessionTarget register its points on this new monitor
        // rather than on one from an earlier manager.
        SessionTarget.isMonitoringInitialized = false;
        SessionCoordinators = new SessionCoordinators(CreateSession);
    }

    public void LeavingExtendedSession(IConnection connection, ApplicationLayerSessionTarget target)
    {
        _securityManager.LeaveExtendedSession(connection, target);
        // The security manager is told even when the connection is null; the session bookkeeping
        // below needs a connection.
        if (connection == null) return;
        var coordinators = SessionCoordinators[connection];
        if (coordinators == null) return;
        // A functional target reached every node, so every counter on the connection is cleared
        // and physical-session handling is skipped.
        if (target.TargetType == TAType.Functional)
        {
            coordinators.ClearAllCounters();
            return;
        }
        // Finds the node session whose physical address equals the target address. SingleOrDefault
        // gives null when nothing matches and throws when two sessions share the address.
        var session = coordinators.NodeSessions.SingleOrDefault(s => ((Tea2PlusNodeId)s.NodeId).PhysicalAddress.Equals(target.TargetAddress)) as Session;
        session?.ClearCounter();
        coordinators.LeavingPhysicalSession();
    }

    public TimeMonitor SecurityTimeMonitor => _securityManager.Monitor;

    ISessionCoordinators ISessionManager.SessionCoordinators => SessionCoordinators;

    internal SessionCoordinators SessionCoordinators { get; }

    public void ResetAllNodes(IConnection connection, ECUResetSubfunction resetType, bool forceReset)
    {
        SessionCoordinators[connection].ResetAll(resetType, forceReset);
    }

    private void Reserve(Connection connection)
    {
        SessionCoordinators[connection].Reserve(this);
    }

    private void UnReserve(Connection connection)
    {
        SessionCoordinators[connection].Unreserve(this);
    }

    /// <summary>
    /// Factory used by SessionCoordinators: wraps the node in a physical NodeSessionTarget. It then
    /// subscribes NotifyClosed, so closing the connection disposes its coordinators.
    /// </summary>
    private Session CreateSession(IFunctionalSessionCordinatable parent, IConnection connection, INodeId nodeId)
    {
        var session = new Session(parent, new NodeSessionTarget(connection, (ITea2PlusNodeId) nodeId), nodeId);
        connection.Closed += NotifyClosed;
        return session;
    }

    private void NotifyClosed(IConnection connection)
    {
        SessionCoordinators.Dispose(connection);
    }

    public TimeMonitor Monitor { get; private set; }
}
