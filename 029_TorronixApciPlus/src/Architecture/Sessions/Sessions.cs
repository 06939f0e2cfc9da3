/*
 * Coordinates diagnostic sessions on one connection: a reference-counted functional session, an
 * exclusive reservation held by an arbitrary object, a timer-driven pump that repeatedly sends a
 * functional request for the extended diagnostic session, and a lazily filled table of per-node
 * sessions. Callers enter and leave the functional session in pairs, and SyncObject guards the
 * count. The functional target is initialized on the first entry or after a physical session
 * marked it broken. It is terminated once the count reaches zero and no node session is active or
 * reserved. The pump runs on PumpTimer under pumpLock, reschedules itself each tick until a stop
 * is ordered, and signals PumpStarted and PumpEnded so callers can wait for it to finish. Reset,
 * communication-control and DTC-setting requests go out functionally from the tester address to
 * the broadcast address and rethrow a failed task's exception.
 */
namespace Torronix.ApciPlus.Architecture.Sessions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Torronix.ApciPlus.Architecture.Entities;
    using Torronix.ApciPlus.Architecture.Tasks;
    using Torronix.ApciPlus.Communication;
    using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
    using Torronix.ApciPlus.CommunicationBroking;
    using Torronix.ApciPlus.Error;
    using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Tea2Plus;
    using Torronix.ApciPlus.Tea2Plus.Sessions;
    using Torronix.ApciPlus.Tea2Plus.Tasks;
    using Torronix.ApciPlus.Utilities;

    internal class SessionCoordinator
        : ISessionCoordinator, IDisposable, IFunctionalSessionCordinatable, IReservable
    {
        #region Private Fields

        private static BothLogs log = new BothLogs(new DoubleLog(typeof(SessionCoordinator)));
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        /// <summary>
        /// Factory used by Sessions to build a node session on the first lookup of a node id; it
        /// receives this coordinator, the connection and the node id.
        /// </summary>
        private readonly CreateSessionDelegate createSession;

        private readonly IConnection connection;

        /// <summary>
        /// Holder of the exclusive reservation, or null when free; compared by reference and
        /// accessed under SyncObject.
        /// </summary>
        private Object reserver;

        /// <summary>
        /// Set when the functional count reaches zero while some node session is still active or
        /// reserved; the next ChildSessionLeave that finds all other sessions finished terminates
        /// the functional target and clears this flag.
        /// </summary>
        private bool functionalLeavePending = false;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Guards the reservation, the functional session count and the node session table; the
        /// pump state uses pumpLock instead.
        /// </summary>
        public Lock SyncObject { get; } = new();

        /// <summary>
        /// Created on the first pump start and reused by later starts; each tick runs SessionPump.
        /// </summary>
        internal TimingTimer PumpTimer = null;

        /// <summary>
        /// PumpStarted is set while a pump run is in progress and PumpEnded once it has terminated;
        /// InternalWaitForPumpToEnd uses the pair so that waiting returns at once when no pump was
        /// started.
        /// </summary>
        internal ManualResetEvent PumpStarted = new ManualResetEvent(initialState: false);
        internal ManualResetEvent PumpEnded = new ManualResetEvent(initialState: false);
        /// <summary>
        /// Count failed and successful extended session requests since the last pump start;
        /// InternalStartExtendedSessionPump resets both to zero.
        /// </summary>
        internal int countExceptions = 0;
        internal int countPumpedSessions = 0;
        /// <summary>
        /// Created by the first timed start; when it fires it orders the pump to stop without
        /// waiting for it to end.
        /// </summary>
        internal TimingTimer stopPumpTimer = null;
        #endregion

        #region Public Constructors

        public SessionCoordinator(CreateSessionDelegate createSession, IConnection connection)
        {
            FunctionalSessionCount = 0;
            IsFunctionalSessionBroken = false;

            this.createSession = createSession;
            this.connection = connection;
            FunctionalSessionTarget = new FunctionalSessionTarget(connection);
            NodeSessions = new Sessions(this);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Fires the timer only while it is active, and under pumpLock so the firing cannot overlap
        /// a pump tick, a start or a stop order.
        /// </summary>
        internal void FireIfActive(TimingTimer timer)
        {
            lock (pumpLock)
            {
                if (timer.IsActive)
                {
                    timer.Fire();
                }
            }
        }
        #endregion

        #region Internal Properties

        /// <summary>
        /// Target that is initialized when the functional session is first entered and terminated
        /// when it is left for the last time.
        /// </summary>
        internal ISessionTarget FunctionalSessionTarget { get; set; }

        ISessions ISessionCoordinator.NodeSessions
        {
            get { return NodeSessions; }
        }

        internal Sessions NodeSessions { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reserving again with the same holder returns without change. Otherwise the call fails
        /// while the pump runs, when a different holder already has the coordinator, or when a node
        /// session is reserved by a different holder. A null holder skips the node session check.
        /// Example: A reserves, then B calls Reserve and gets SessionsAlreadyReservedException
        /// naming both.
        /// </summary>
        public void Reserve(Object reserver)
        {
            lock (SyncObject)
            {
                if (this.reserver != null
                    && this.reserver == reserver)
                {
                    return;
                }

                if (IsExtendedSessionPumpActive)
                {
                    throw log.Error(new DiagnosticSessionIsRunningException("Extended session pump is active."));
                }

                if (this.reserver == null)
                {
                    foreach (Session nodeSession in NodeSessions)
                    {
                        if (nodeSession.IsReserved
                            && reserver != null
                            && nodeSession.reserver != reserver)
                        {
                            throw log.Error(new SessionAlreadyReservedException(nodeSession));
                        }
                    }
                    this.reserver = reserver;
                }
                else
                {
                    throw log.Error(new SessionsAlreadyReservedException(this.reserver, reserver));
                }
            }
        }

        private enum LogType { Enter = 0, Leave = 1 };

        private static void ApiLogEnter(string method)
        {
            ApiLog(method, LogType.Enter);
        }

        private static void ApiLogLeave(string method)
        {
            ApiLog(method, LogType.Leave);
        }

        /// <summary>
        /// Writes ENTER or LEAVE for the named API method through BothLogs.TryLog.
        /// </summary>
        private static void ApiLog(string method, LogType logType)
        {
            BothLogs.TryLog(() => APILog.API("SessionCoordinator.{0} {1}.", method, logType == LogType.Enter ? "ENTER" : "LEAVE"));
        }

        /// <summary>
        /// Clears the reservation and returns true when it is free or held by the given object;
        /// returns false and leaves it unchanged when someone else holds it.
        /// </summary>
        public bool Unreserve(Object reserver)
        {
            lock (SyncObject)
            {
                if (this.reserver != null
                    && this.reserver != reserver)
                {
                    return false;
                }
                this.reserver = null;

                return true;
            }
        }

        /// <summary>
        /// With no holder given, any existing reservation makes this throw.
        /// </summary>
        public void EnsureNotReserved()
        {
            EnsureNotReserved(null);
        }
        /// <summary>
        /// Throws SessionsReservedException when the coordinator is reserved by any object other
        /// than the given one; the holder itself passes the check.
        /// </summary>
        public void EnsureNotReserved(Object reserver)
        {
            lock (SyncObject)
            {
                if (this.reserver != null
                    && this.reserver != reserver)
                {
                    throw log.Error(new SessionsReservedException(this.reserver));
                }
            }
        }

        public bool IsReserved()
        {
            lock (SyncObject)
            {
                return reserver != null;
            }
        }

        internal Object Reserver
        {
            get
            {
                lock (SyncObject)
                {
                    return reserver;
                }
            }
        }

        Object ISessionCoordinator.Reserver
        {
            get { return Reserver; }
        }

        void ISessionCoordinator.EnsurePumpIsEnded()
        {
            EnsurePumpIsEnded();
        }

        TimingTimer ISessionCoordinator.PumpTimer
        {
            get
            {
                return PumpTimer;
            }
        }

        void ISessionCoordinator.FireIfActive(TimingTimer timer)
        {
            FireIfActive(timer);
        }

        uint ISessionCoordinator.FunctionalSessionCount
        {
            get
            {
                return FunctionalSessionCount;
            }
            set
            {
                FunctionalSessionCount = value;
            }
        }

        /// <summary>
        /// Disposes and forgets the session of one node; a later lookup of that node creates a new
        /// session.
        /// </summary>
        public void Dispose(INodeId nodeId)
        {
            NodeSessions.Dispose(nodeId);
        }

        public void Dispose()
        {
            NodeSessions.Dispose();
        }

        /// <summary>
        /// Throws AutomaticSessionHandlingOffException when automatic handling is off. It throws
        /// SessionsReservedException when TryEnterFunctionally still declines, which after that
        /// check happens while a reservation is held.
        /// </summary>
        public void EnterFunctionally()
        {
            EnsureAutomaticSessionHandlingOn();
            if (!TryEnterFunctionally())
            {
                throw log.Error(new SessionsReservedException(reserver));
            }
        }

        public bool TryEnterFunctionally()
        {
            ApiLogEnter("EnterFunctionally");
            try
            {
                return TryEnterFunctionally(0);
            }
            finally
            {
                ApiLogLeave("EnterFunctionally");
            }
        }

        /// <summary>
        /// Returns false without counting while automatic handling is off or the coordinator is
        /// reserved. The target is initialized only on the first entry or after
        /// LeavingPhysicalSession marked the session broken, and the broken flag is cleared then.
        /// Example: count 0 leads to Initialize and count 1; a second call only raises the count to
        /// 2.
        /// </summary>
        internal bool TryEnterFunctionally(int priority)
        {
            lock (SyncObject)
            {
                if (IsAutomaticSessionHandlingOff())
                {
                    return false;
                }
                if (reserver != null)
                {
                    return false;
                }
                if (FunctionalSessionCount == 0 || IsFunctionalSessionBroken)
                {
                    FunctionalSessionTarget.Initialize(priority);
                    IsFunctionalSessionBroken = false;
                }
                IncrementFunctionalSessionCount();
            }
            return true;
        }

        private void EnsureAutomaticSessionHandlingOn()
        {
            if (IsAutomaticSessionHandlingOff())
            {
                throw log.Error(new AutomaticSessionHandlingOffException("DiagnosticServices.AutomaticSessionHandling must be turned on in order to perform Enter or Leave on a physical session."));
            }
        }

        /// <summary>
        /// Any exception while reaching the diagnostic services is swallowed and read as handling
        /// being on, so this check itself never throws.
        /// </summary>
        private bool IsAutomaticSessionHandlingOff()
        {
            bool result = false;
            try
            {
                result = !GetIso14229().AutomaticSessionHandling;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Takes SyncObject itself because TerminatePump calls it outside that lock.
        /// </summary>
        private void IncrementFunctionalSessionCount()
        {
            lock (SyncObject)
            {
                FunctionalSessionCount++;
            }
        }

        public bool LeaveFunctionally()
        {
            ApiLogEnter("LeaveFunctionally");
            try
            {
                return InternalLeaveFunctionally();
            }
            finally
            {
                ApiLogLeave("LeaveFunctionally");
            }
        }

        /// <summary>
        /// The automatic handling check throws inside the lock, and a reserved coordinator returns
        /// false with the count unchanged. When the count reaches zero, the target is terminated at
        /// once if no node session is active or reserved. Otherwise termination is deferred through
        /// functionalLeavePending. Returns true whenever it did not decline, also when the count
        /// was already zero.
        /// </summary>
        private bool InternalLeaveFunctionally()
        {
            lock (SyncObject)
            {
                EnsureAutomaticSessionHandlingOn();
                if (reserver != null)
                {
                    return false;
                }
                if (DecrementFunctionalSessionCount())
                {
                    if (AllSessionsFinished(null))
                    {
                        FunctionalSessionTarget.Terminate(0);
                        return true;
                    }
                    functionalLeavePending = true;
                }
                return true;
            }
        }

        /// <summary>
        /// Never goes below zero, and clears the broken flag at zero. Returns true only when the
        /// count is zero afterwards: 1 gives 0 and true, 3 gives 2 and false, and 0 stays 0 and
        /// also returns true. Callers hold SyncObject.
        /// </summary>
        private bool DecrementFunctionalSessionCount()
        {
            if (FunctionalSessionCount > 0)
            {
                FunctionalSessionCount--;
            }
            if (FunctionalSessionCount == 0)
            {
                IsFunctionalSessionBroken = false;
            }
            return FunctionalSessionCount == 0;
        }

        public uint FunctionalSessionCount { get; internal set; }

        public Boolean IsFunctionalSessionBroken { get; internal set; }

        public void StartExtendedSessionPump()
        {
            ApiLogEnter("StartExtendedSessionPump");
            try
            {
                InternalStartExtendedSessionPump();
            }
            finally
            {
                ApiLogLeave("StartExtendedSessionPump");
            }
        }

        /// <summary>
        /// Refuses to start while reserved. Under pumpLock it clears the stop order and both
        /// counters, creates the timer on first use and starts it with interval 0 so the first tick
        /// is not delayed. After the lock, PumpStarted is set and PumpEnded reset, so a following
        /// wait blocks until TerminatePump sets PumpEnded.
        /// </summary>
        private void InternalStartExtendedSessionPump()
        {
            if (Reserver != null)
            {
                throw log.Error(new SessionsReservedException(Reserver));
            }

            lock (pumpLock)
            {
                isStopPumpOrdered = false;
                countExceptions = 0;
                countPumpedSessions = 0;
                if (PumpTimer == null)
                {
                    PumpTimer = new TimingTimer(SessionPump, "PumpTimer", true);
                    PumpTimer.Interval = 0;
                }
                else
                {
                    PumpTimer.Interval = 0;
                }
                PumpTimer.Start();
                isExtendedSessionPumpActive = true;
            }

            PumpStarted.Set();
            PumpEnded.Reset();
        }

        public void StartExtendedSessionPump(int duration, bool stopTesterPresent)
        {
            String method = String.Format("StartExtendedSessionPump(duration={0})", duration);
            ApiLogEnter(method);
            try
            {
                InternalStartExtendedSessionPump(duration, stopTesterPresent);
            }
            finally
            {
                ApiLogLeave(method);
            }
        }

        /// <summary>
        /// Starts the pump and arms stopPumpTimer to order a stop after the reduced duration. The
        /// stop timer is created on the first timed start and reused afterwards with a new
        /// interval.
        /// </summary>
        private void InternalStartExtendedSessionPump(int duration, bool stopTesterPresent)
        {
            duration = ReduceDuration(duration);
            if (stopPumpTimer == null)
            {
                stopPumpTimer = new TimingTimer(state => InternalStopExtendedSessionPumpAsync(stopTesterPresent), "stopPumpTimer");
            }
            InternalStartExtendedSessionPump();
            stopPumpTimer.Interval = duration;
            stopPumpTimer.Start();
        }

        /// <summary>
        /// Subtracts one pump period when the duration is longer than a period. Example with period
        /// 25 ms: 1000 becomes 975, while 20 stays 20.
        /// </summary>
        private int ReduceDuration(int duration)
        {
            if (sessionPumpPeriod < duration)
            {
                return duration - (int)sessionPumpPeriod;
            }
            return duration;
        }

        /// <summary>
        /// Runs on each PumpTimer tick under pumpLock and does nothing once the pump is inactive.
        /// The send is timed. A failing send is counted in countExceptions instead of propagating.
        /// The finally block either reschedules or terminates, so one error does not end the pump.
        /// </summary>
        private void SessionPump(object state)
        {
            lock (pumpLock)
            {
                if (!IsExtendedSessionPumpActive)
                {
                    return;
                }

                Stopwatch stopwatch = new Stopwatch(Stopwatch.TimeUnit.msec);
                try
                {
                    SendGotoExtendedSession(GetIso14229());
                }
                catch (Exception)
                {
                    countExceptions++;
                }
                finally
                {
                    ContinueOrTerminate(stopwatch.Time);
                }
            }
        }

        /// <summary>
        /// A stop order is acted on only here at the end of a tick; without one the next tick is
        /// scheduled.
        /// </summary>
        private void ContinueOrTerminate(long elapsedTimeMs)
        {
            if (isStopPumpOrdered)
            {
                TerminatePump();
                return;
            }
            ContinuePump(elapsedTimeMs);
        }

        private Communication.Iso15765.ApplicationLayer.IDiagnosticServices GetIso14229()
        {
            return Tea2PlusContext.CommunicationBroker.GetIso14229Internal(connection);
        }

        /// <summary>
        /// While no stop is ordered, the timing read from the services is shortened by
        /// ReduceP3Timing; once a stop is ordered it is used unchanged.
        /// </summary>
        private Communication.Iso15765.ApplicationLayer.TimingParameters GetTiming(Communication.Iso15765.ApplicationLayer.IDiagnosticServices appLayer)
        {
            Communication.Iso15765.ApplicationLayer.TimingParameters tp = appLayer.GetTiming();
            if (!isStopPumpOrdered)
            {
                tp = ReduceP3Timing(tp);
            }
            return tp;
        }

        /// <summary>
        /// Takes half the pump period, but not below 25 ms, and applies it to P3 and both P2 client
        /// values only when it is smaller than the current P3. Example: period 200 ms with P3 50
        /// gives 100, not smaller, so nothing changes. Period 60 ms with P3 50 sets all three to
        /// 30. Period 25 gives 12, which is raised to 25.
        /// </summary>
        private Communication.Iso15765.ApplicationLayer.TimingParameters ReduceP3Timing(Communication.Iso15765.ApplicationLayer.TimingParameters tp)
        {
            short reducedP3 = (short)(sessionPumpPeriod / 2);
            if (reducedP3 < minSessionPumpPeriod)
            {
                reducedP3 = (short)minSessionPumpPeriod;
            }
            if (reducedP3 < tp.P3CanFunctional)
            {
                tp.P3CanFunctional = reducedP3;
                tp.P2Client = reducedP3;
                tp.P2ClientExt = reducedP3;
            }
            return tp;
        }

        /// <summary>
        /// Keeps ticks one period apart from start to start. With period 25 ms, a send taking 10 ms
        /// gives a 15 ms wait, and one taking 30 ms gives 0, so the next tick follows at once. The
        /// timer is started again after every tick.
        /// </summary>
        private void ContinuePump(long elapsedTimeMs)
        {
            if (elapsedTimeMs > sessionPumpPeriod)
            {
                PumpTimer.Interval = 0;
            }
            else
            {
                PumpTimer.Interval = (int)(sessionPumpPeriod - elapsedTimeMs);
            }
            PumpTimer.Start();
        }

        /// <summary>
        /// Sends a functional Diagnostic Session Control request for the extended diagnostic
        /// session from the tester address to the broadcast address; countPumpedSessions grows only
        /// when Execute returns without throwing.
        /// </summary>
        private void SendGotoExtendedSession(Communication.Iso15765.ApplicationLayer.IDiagnosticServices appLayer)
        {
            TaskDriver taskDriver = new TaskDriver(
                new DiagnosticSessionControlTask(appLayer, GetTesterAddress(), GetBroadcastAddress(), TAType.Functional, true, SessionType.ExtendedDiagnosticSession, GetTiming(appLayer), 0));
            taskDriver.Execute();
            countPumpedSessions++;
        }

        private ushort GetTesterAddress()
        {
            return ConnectionToAddress<TesterAddress>.Instance.Get(connection);
        }

        private ushort GetBroadcastAddress()
        {
            return ConnectionToAddress<BroadcastAddress>.Instance.Get(connection);
        }

        public void StopExtendedSessionPump(bool stopTesterPresent)
        {
            String method = String.Format("StopExtendedSessionPump(stopTesterPresent={0})", stopTesterPresent);
            ApiLogEnter(method);
            try
            {
                InternalStopExtendedSessionPump(stopTesterPresent);
            }
            finally
            {
                ApiLogLeave(method);
            }
        }

        /// <summary>
        /// Orders the stop, then blocks until PumpEnded is set, throwing TimeoutException after
        /// WaitForPumpToEndTimeoutMs.
        /// </summary>
        private void InternalStopExtendedSessionPump(bool stopTesterPresent)
        {
            InternalStopExtendedSessionPumpAsync(stopTesterPresent);
            EnsurePumpIsEnded();
        }

        public void StopExtendedSessionPumpAsync(bool stopTesterPresent)
        {
            String method = String.Format("StopExtendedSessionPumpAsync(stopTesterPresent={0})", stopTesterPresent);
            ApiLogEnter(method);
            try
            {
                InternalStopExtendedSessionPumpAsync(stopTesterPresent);
            }
            finally
            {
                ApiLogLeave(method);
            }
        }

        /// <summary>
        /// Only warns when the pump is already stopped and still records the order. The flags are
        /// written under pumpLock so a running tick reads them consistently. The sleep lasts two
        /// pump periods, 50 ms at the default 25 ms, giving a pending tick time to see the order
        /// before the caller continues.
        /// </summary>
        private void InternalStopExtendedSessionPumpAsync(bool stopTesterPresent)
        {
            if (!isExtendedSessionPumpActive)
            {
                log.Warn("Extended session pump is already stopped.");
            }
            lock (pumpLock)
            {
                shallStopTesterPresent = stopTesterPresent;
                isStopPumpOrdered = true;
            }
            Thread.Sleep((int)(2 * sessionPumpPeriod));
        }

        /// <summary>
        /// Stops the timer, marks the pump inactive, resets PumpStarted and sets PumpEnded. When
        /// tester present is to be stopped, it decrements the functional count and, if that reaches
        /// zero, ends the functional session through StopS3Timer. Otherwise the count is raised by
        /// one, so the session the pump kept alive stays counted and needs a matching leave.
        /// </summary>
        private void TerminatePump()
        {
            lock (pumpLock)
            {
                if (PumpTimer != null)
                {
                    PumpTimer.Stop();
                    lock (SyncObject)
                    {
                        if (shallStopTesterPresent && DecrementFunctionalSessionCount())
                        {
                            StopS3Timer();
                        }
                    }
                }
                isExtendedSessionPumpActive = false;
            }
            PumpStarted.Reset();
            PumpEnded.Set();
            if (!shallStopTesterPresent)
            {
                IncrementFunctionalSessionCount();
            }
        }

        /// <summary>
        /// Each element is cast back to Session; the enumeration runs over a snapshot of the table.
        /// </summary>
        private void ClearNodeSessionCounters()
        {
            foreach (var session in NodeSessions)
            {
                ((Session)session).ClearCounter();
            }
        }

        /// <summary>
        /// Only the local handler implementation of the diagnostic services is told to stop its
        /// functional session; any other implementation is left as it is.
        /// </summary>
        private void StopS3Timer()
        {
            var appLayer = GetIso14229() as Handlers.Iso15765.ApplicationLayer.LocalHandler.DiagnosticServices;
            if (appLayer != null)
            {
                appLayer.StopFunctionalSession();
            }
        }

        /// <summary>
        /// Rejects values under 25 ms with ArgumentException. The period sets the tick spacing, the
        /// P3 reduction, the duration reduction and the sleep after a stop order.
        /// </summary>
        public uint SessionPumpPeriod
        {
            get { return sessionPumpPeriod; }
            set
            {
                if (value >= minSessionPumpPeriod)
                {
                    sessionPumpPeriod = value;
                }
                else
                {
                    throw new ArgumentException("Value is to small.");
                }
            }
        }

        /// <summary>
        /// True when every node session other than the excluded one is neither active nor reserved;
        /// null excludes none, and an empty table gives true.
        /// </summary>
        private bool AllSessionsFinished(ISession exception)
        {
            foreach (Session nodeSession in NodeSessions)
            {
                if ((object)nodeSession != exception
                    && (nodeSession.IsActive || nodeSession.IsReserved))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when no functional session is entered or it is marked broken, and false
        /// while an intact functional session is counted.
        /// </summary>
        public bool ChildSessionEnter(ISession session)
        {
            return FunctionalSessionCount == 0 || IsFunctionalSessionBroken;
        }

        /// <summary>
        /// While a functional leave is pending, the leaving session is excluded from the check, the
        /// target is terminated once the rest are finished, and false is returned. Otherwise it
        /// returns true only when the functional count is zero.
        /// </summary>
        public bool ChildSessionLeave(ISession session)
        {
            if (functionalLeavePending)
            {
                if (AllSessionsFinished(session))
                {
                    FunctionalSessionTarget.Terminate(0);
                    functionalLeavePending = false;
                }
                return false;
            }
            return FunctionalSessionCount == 0;
        }

        public void ResetAll(ECUResetSubfunction resetType, bool forceReset)
        {
            String method = String.Format("ResetAll(resetType={0}, forceReset={1})", resetType, forceReset);
            ApiLogEnter(method);
            try
            {
                InternalResetAll(resetType, forceReset);
            }
            finally
            {
                ApiLogLeave(method);
            }
        }

        /// <summary>
        /// Stops the pump with tester present stopped. Unless forced, it then reserves with the
        /// connection as holder, which throws if another holder or a node session reserved by
        /// another holder is present. The ECU reset runs through a DefaultBusSpeedTask given the
        /// connection's original bus speed, and a failed reset rethrows its exception. On success
        /// the reservation is cleared whatever its holder, and the finally block releases the
        /// reservation taken here.
        /// </summary>
        private void InternalResetAll(ECUResetSubfunction resetType, bool forceReset)
        {
            InternalStopExtendedSessionPump(true);
            lock (SyncObject)
            {
                if (!forceReset)
                {
                    Reserve(connection);
                }
                try
                {
                    ICommunicationBroker broker = Tea2PlusContext.CommunicationBroker;
                    var appLayer = GetIso14229();
                    EcuResetTask ecuResetTask = new EcuResetTask(appLayer, GetTesterAddress(), GetBroadcastAddress(), TAType.Functional, true, (Byte)resetType, 0);
                    BaudrateIdentifier originalBaudrate = GetOriginalBusSpeed(broker, appLayer);
                    TaskDriver taskDriver = new TaskDriver(new DefaultBusSpeedTask(ecuResetTask, false, originalBaudrate, 0, null));
                    taskDriver.Execute();
                    if (ecuResetTask.State == TaskState.Failed && ecuResetTask.Exception != null)
                    {
                        // Re-Throw exception
                        throw ecuResetTask.Exception;
                    }
                    reserver = null;
                }
                finally
                {
                    if (!forceReset)
                    {
                        Unreserve(connection);
                    }
                }
            }
        }

        /// <summary>
        /// Translates the connection's OriginalBusSpeed into the identifier used by the bus speed
        /// task.
        /// </summary>
        private static BaudrateIdentifier GetOriginalBusSpeed(ICommunicationBroker broker, Communication.Iso15765.ApplicationLayer.IDiagnosticServices appLayer)
        {
            return ServiceTask.Translate(broker.GetConnection(appLayer).OriginalBusSpeed);
        }

        internal void EnsurePumpIsEnded()
        {
            if (!WaitForPumpToEnd())
            {
                throw log.Error(new TimeoutException(String.Format("Timeout ({0} ms) waiting for session pump to end.", WaitForPumpToEndTimeoutMs)));
            }
        }

        internal Boolean WaitForPumpToEnd()
        {
            return InternalWaitForPumpToEnd(WaitForPumpToEndTimeoutMs);
        }

        /// <summary>
        /// Default wait of 10 seconds for EnsurePumpIsEnded and the parameterless WaitForPumpToEnd;
        /// it is static, so changing it affects every coordinator.
        /// </summary>
        internal static int WaitForPumpToEndTimeoutMs = 10000;

        public Boolean WaitForPumpToEnd(int timeoutMs)
        {
            String method = String.Format("WaitForPumpToEnd(timeoutMs={0})", timeoutMs);
            ApiLogEnter(method);
            try
            {
                return InternalWaitForPumpToEnd(timeoutMs);
            }
            finally
            {
                ApiLogLeave(method);
            }
        }

        /// <summary>
        /// When PumpStarted is not set, no pump run is in progress and true is returned at once;
        /// otherwise it waits up to timeoutMs for PumpEnded and returns false on timeout.
        /// </summary>
        private bool InternalWaitForPumpToEnd(int timeoutMs)
        {
            if (!PumpStarted.WaitOne(0))
            {
                return true;
            }
            return PumpEnded.WaitOne(timeoutMs);
        }

        /// <summary>
        /// Resets the coordinator's functional count and broken flag, then the counter of each node
        /// session.
        /// </summary>
        internal void ClearAllCounters()
        {
            ClearCounter();
            ClearNodeSessionCounters();
        }

        public void DisableBroadcast()
        {
            ApiLogEnter("DisableBroadcast");
            try
            {
                // Communication Control with receive enabled and transmit disabled, for both
                // normal and network management messages.
                ExecuteCommunicationControlTask(CommunicationControlSubFunction.enableRxAndDisableTx, CommunicationTypeParameter.NormalCommunicationMessage | CommunicationTypeParameter.NetworkManagementCommunicationMessage);
            }
            finally
            {
                ApiLogLeave("DisableBroadcast");
            }
        }

        public void EnableBroadcast()
        {
            ApiLogEnter("EnableBroadcast");
            try
            {
                // Communication Control with receive and transmit enabled, for the same message
                // types as DisableBroadcast.
                ExecuteCommunicationControlTask(CommunicationControlSubFunction.enableRxAndTx, CommunicationTypeParameter.NormalCommunicationMessage | CommunicationTypeParameter.NetworkManagementCommunicationMessage);
            }
            finally
            {
                ApiLogLeave("EnableBroadcast");
            }
        }

        /// <summary>
        /// Runs under SyncObject so the request does not interleave with reservation or functional
        /// session changes; a failed task that carries an exception has that exception rethrown.
        /// </summary>
        private void ExecuteCommunicationControlTask(CommunicationControlSubFunction subFunction, CommunicationTypeParameter communictationType)
        {
            lock (SyncObject)
            {
                var appLayer = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(connection);

                ushort testerAddress = GetTesterAddress();
                ushort broadcastAddress = GetBroadcastAddress();
                AI ai = new AI(testerAddress, broadcastAddress, TAType.Functional);
                CommunicationControlTask task = new CommunicationControlTask(appLayer, ai, subFunction, communictationType, true, false, 0);
                TaskDriver driver = new TaskDriver(task);
                driver.Execute();
                if (task.State == TaskState.Failed && task.Exception != null)
                {

                    // Re-Throw exception
                    throw task.Exception;
                }
            }
        }

        public void DisableDtcSetting()
        {
            ApiLogEnter("DisableDtcSetting");
            try
            {
                ExecuteControlDtcSettingTask(DTCSettingType.Off);
            }
            finally
            {
                ApiLogLeave("DisableDtcSetting");
            }
        }

        public void EnableDtcSetting()
        {
            ApiLogEnter("EnableDtcSetting");
            try
            {
                ExecuteControlDtcSettingTask(DTCSettingType.On);
            }
            finally
            {
                ApiLogLeave("EnableDtcSetting");
            }
        }

        /// <summary>
        /// Sends Control DTC Setting On or Off functionally, with the same lock and rethrow rule as
        /// the communication control request.
        /// </summary>
        private void ExecuteControlDtcSettingTask(DTCSettingType dtcSetting)
        {
            lock (SyncObject)
            {
                var appLayer = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(connection);

                ushort testerAddress = GetTesterAddress();
                ushort broadcastAddress = GetBroadcastAddress();
                AI ai = new AI(testerAddress, broadcastAddress, TAType.Functional);
                ControlDTCSettingTask task = new ControlDTCSettingTask(appLayer, ai, true, dtcSetting, null, false, 0);
                TaskDriver driver = new TaskDriver(task);
                driver.Execute();
                if (task.State == TaskState.Failed && task.Exception != null)
                {
                    // Re-Throw exception
                    throw task.Exception;
                }
            }
        }

        public Boolean IsExtendedSessionPumpActive
        {
            get { return isExtendedSessionPumpActive; }
        }

        /// <summary>
        /// Delegates to the diagnostic services of this connection without any reservation check.
        /// </summary>
        public void StopAllSessionHandlers()
        {
            ApiLogEnter("StopAllSessionHandlers");
            try
            {
                GetIso14229().StopAllSessionHandlers();
            }
            finally
            {
                ApiLogLeave("StopAllSessionHandlers");
            }
        }

        /// <summary>
        /// Clears the functional count and broken flag without terminating the target.
        /// </summary>
        internal void ClearCounter()
        {
            FunctionalSessionCount = 0;
            IsFunctionalSessionBroken = false;
        }

        /// <summary>
        /// Marks an entered functional session as broken, so the next TryEnterFunctionally
        /// initializes the target again; with a zero count nothing changes.
        /// </summary>
        internal void LeavingPhysicalSession()
        {
            if (FunctionalSessionCount > 0)
            {
                IsFunctionalSessionBroken = true;
            }
        }

        /// <summary>
        /// pumpLock serializes pump ticks, starts, stop orders and FireIfActive. It is separate
        /// from SyncObject, and TerminatePump takes SyncObject while holding it.
        /// </summary>
        private readonly Lock pumpLock = new();
        private bool isExtendedSessionPumpActive = false;
        private const uint minSessionPumpPeriod = 25; // [ms]
        /// <summary>
        /// The pump period starts at the 25 ms minimum, which SessionPumpPeriod also enforces on
        /// every change.
        /// </summary>
        private uint sessionPumpPeriod = minSessionPumpPeriod;
        private bool isStopPumpOrdered = false;
        private bool shallStopTesterPresent = false;
        #endregion

        #region Nested Types

        /// <summary>
        /// Table of node sessions keyed by node id, owned by the coordinator and guarded by its
        /// SyncObject.
        /// </summary>
        internal class Sessions : ISessions, IEnumerable<ISession>
        {
            private readonly SessionCoordinator parent;
            private readonly Dictionary<INodeId, Session> sessions = new Dictionary<INodeId, Session>();

            public Sessions(SessionCoordinator parent)
            {
                this.parent = parent;
            }

            /// <summary>
            /// Enumeration copies the values into a list first, so callers may add or dispose
            /// sessions while iterating.
            /// </summary>
            IEnumerator<ISession> IEnumerable<ISession>.GetEnumerator()
            {
                return sessions.Values.Cast<ISession>().ToList().GetEnumerator();
            }

            private IEnumerator<Session> GetEnumerator()
            {
                return sessions.Values.ToList().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            ISession ISessions.this[INodeId nodeId]
            {
                get { return this[nodeId]; }
            }

            /// <summary>
            /// Creates the session through the coordinator's factory on the first lookup of a node
            /// id and returns the same instance on later lookups.
            /// </summary>
            internal Session this[INodeId nodeId]
            {
                get
                {
                    lock (parent.SyncObject)
                    {
                        Session session;
                        if (!sessions.TryGetValue(nodeId, out session))
                        {
                            session = parent.createSession(parent, parent.connection, nodeId);
                            sessions.Add(nodeId, session);
                        }
                        return session;
                    }
                }
            }

            /// <summary>
            /// Disposes and removes the session of one node; an unknown node id is ignored.
            /// </summary>
            public void Dispose(INodeId nodeId)
            {
                lock (parent.SyncObject)
                {
                    Session session;
                    if (sessions.TryGetValue(nodeId, out session))
                    {
                        session.Dispose();
                        sessions.Remove(nodeId);
                    }
                }
            }

            /// <summary>
            /// Disposes every session and then empties the table, so later lookups create fresh
            /// sessions.
            /// </summary>
            public void Dispose()
            {
                foreach (KeyValuePair<INodeId, Session> pair in sessions)
                {
                    pair.Value.Dispose();
                }
                sessions.Clear();
            }
        }

        #endregion
    }
}
