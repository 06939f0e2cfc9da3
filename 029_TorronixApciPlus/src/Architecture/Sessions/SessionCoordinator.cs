using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer;
using LocalHandler = Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Architecture.Sessions;

/// <summary>
/// Parent that counts child sessions so that a functional session exists only while at least one
/// child uses it.
/// </summary>
internal interface IFunctionalSessionCordinatable : IReservable
{
    /// <summary>
    /// A child session states that it wants to enter a session
    /// Count the number of child sessions. If the child count goes from 0 to 1 then
    /// we have initiated a session that did not already exist.
    /// </summary>
    /// <param name="session">Session of the child</param>
    /// <returns>True if this was the first child session of the functional session</returns>
    bool ChildSessionEnter(ISession session);

    /// <summary>
    /// A child session states that it wants to leave a session
    /// Count the number of child sessions. If the child count goes from 1 to 0 then
    /// we have no use for the session any longer, it should be terminated.
    /// </summary>
    /// <param name="session">Session of the child</param>
    bool ChildSessionLeave(ISession session);
}

/// <summary>
/// Maintains sessions for a functionally addressed node
/// </summary>
public interface ISessionCoordinator
{
    /// <summary>
    /// Number of functional enters currently held; the setter is internal to the library.
    /// </summary>
    uint FunctionalSessionCount { get; internal set; }

    /// <summary>
    /// True when the functional session has been lost and must be entered again.
    /// </summary>
    bool IsFunctionalSessionBroken { get; }

    /// <summary>
    /// The physically addressed sessions of each node on this connection.
    /// </summary>
    ISessions NodeSessions { get; }

    /// <summary>
    /// Enter a session for a functionally addressed node
    /// </summary>
    void EnterFunctionally();

    /// <summary>
    /// Returns false instead of blocking when the functional session cannot be entered.
    /// </summary>
    bool TryEnterFunctionally();

    /// <summary>
    /// Leave an entered session for a functionally addressed node
    /// </summary>
    bool LeaveFunctionally();

    /// <summary>
    /// Will make the session coordinator call TesterPresent periodically
    /// </summary>
    void StartExtendedSessionPump();

    /// <summary>
    /// Will make the session coordinator call TesterPresent periodically
    /// </summary>
    /// <param name="duration">Number of ms before the session pump will be terminated automatically, 0 = no limit</param>
    /// <param name="stopTesterPresent">States if it is requested that the tester present messages should be stopped after the session seases or not</param>
    void StartExtendedSessionPump(int duration, bool stopTesterPresent);

    /// <summary>
    /// Stops the periodical call mechanism for functional sessions
    /// </summary>
    void StopExtendedSessionPump(bool stopTesterPresent);

    /// <summary>
    /// Requests the pump to stop without waiting; follow with WaitForPumpToEnd when completion
    /// matters.
    /// </summary>
    void StopExtendedSessionPumpAsync(bool stopTesterPresent);

    /// <summary>
    /// Returns false if the pump was still running when the timeout expired.
    /// </summary>
    bool WaitForPumpToEnd(int timeoutMs);

    /// <summary>
    /// Gets the time in ms for the periodical call mechanism for functional sessions
    /// </summary>
    uint SessionPumpPeriod { get; set; }

    /// <summary>
    /// Resets every node on this connection; forceReset applies it even when sessions are active.
    /// </summary>
    void ResetAll(ECUResetSubfunction resetType, bool forceReset);

    void DisableBroadcast();

    void EnableBroadcast();

    void DisableDtcSetting();

    void EnableDtcSetting();

    /// <summary>
    /// True while the TesterPresent pump is running.
    /// </summary>
    bool IsExtendedSessionPumpActive { get; }

    /// <summary>
    /// Stops the handlers of every session this coordinator owns.
    /// </summary>
    void StopAllSessionHandlers();

    internal LocalHandler.TimingTimer PumpTimer { get; }

    /// <summary>
    /// Fires the timer only while the pump is active, so no TesterPresent is sent after the pump
    /// has stopped.
    /// </summary>
    internal void FireIfActive(LocalHandler.TimingTimer timer);

    /// <summary>
    /// Current holder of the reservation, if any.
    /// </summary>
    internal object Reserver { get; }

    internal void Reserve(object reserver);

    internal bool Unreserve(object reserver);

    /// <summary>
    /// Blocks until the pump has finished.
    /// </summary>
    internal void EnsurePumpIsEnded();

    /// <summary>
    /// Lock guarding the coordinator state, including the reservation and the pump.
    /// </summary>
    internal System.Threading.Lock SyncObject { get; }
}
