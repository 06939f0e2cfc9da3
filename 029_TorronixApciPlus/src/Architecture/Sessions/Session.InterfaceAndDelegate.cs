/*
 * Declares how a session is created and what it offers. CreateSessionDelegate builds a session
 * from its owning coordinator, a connection and a node id. Callers enter and leave it, either
 * plainly or under a reserver object. They may also reset the ECU, toggle broadcast and DTC
 * setting, or query the reservation and closed state.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Architecture.Sessions;

// Creates a Session object
internal delegate Session CreateSessionDelegate(
    // The round robin instance owning the delegate creating the session,
    IFunctionalSessionCordinatable parent,

    // The connection to communicate on
    IConnection connection,

    // The address if the ECU
    INodeId nodeId);

public interface ISession : IDisposable
{
    /// <summary>
    /// Members taking a priority are internal to the assembly; the public Enter and Leave variants
    /// take no priority.
    /// </summary>
    internal void Initialize(int priority);
    internal void Enter(int priority);
    internal void Enter(int priority, object reserver);
    internal void Leave(int priority);
    void Enter();
    bool TryEnter();
    void EnterReserved(object reserver);
    bool TryEnterReserved(object reserver);
    bool LeaveReserved(object reserver);
    void Leave();
    /// <summary>
    /// Counter can be read publicly but set only from inside the assembly.
    /// </summary>
    uint Counter { get; internal set; }
    internal void Reserve(object reserver, out bool alreadyReserved);
    bool IsReserved { get; }
    internal bool UnReserve(object reserver);
    INodeId NodeId { get; }
    void Reset(Communication.Iso14229.ApplicationLayer.ECUResetSubfunction resetType, bool forceReset, MaximumResetTimes maximumResetTimes);
    void Reset(object reserver, Communication.Iso14229.ApplicationLayer.ECUResetSubfunction resetType, bool forceReset, MaximumResetTimes maximumResetTimes);
    internal bool IsActive { get; }
    /// <summary>
    /// A System.Threading.Lock, visible only inside the assembly, for synchronizing work on this
    /// session.
    /// </summary>
    internal System.Threading.Lock SyncObject { get; }
    void DisableBroadcast();
    void EnableBroadcast();
    void DisableDtcSetting();
    void EnableDtcSetting();
    bool IsSessionClosed();
}
