/*
 * Tracks nested use of one ECU's diagnostic session with a counter, exclusive reservation by an
 * owner object, and diagnostic operations sent to that ECU. Enter calls the parent coordinator and
 * initializes the target only on the first entry. Leave terminates the target only when the count
 * drops back to zero and the parent agrees. ECU reset, communication control and DTC-setting
 * control each build a task against the connection's ISO 14229 services and run it synchronously
 * through a TaskDriver. The counter, reserver and target are guarded by SyncObject. Where both
 * locks are needed, the parent's lock is taken before this session's own.
 */
using System;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Tea2Plus.Sessions;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Architecture.Sessions
{
    /// <summary>
    /// Represents a session towards an ECU.
    /// </summary>
    internal class Session : ISession, IDisposable
    {
        #region Private members

        /// <summary>
        /// Shared by all sessions for errors and debug text; log.Error returns the exception it is
        /// given, so callers can throw its result directly.
        /// </summary>
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Session)));

        /// <summary>
        /// Guards counter, reserver and target; it is also exposed through ISession so the parent
        /// can coordinate with it.
        /// </summary>
        internal System.Threading.Lock SyncObject { get; } = new System.Threading.Lock();

        /// <summary>
        /// Coordinator that decides whether a child's first Enter or last Leave should really
        /// initialize or terminate, and that can hold a reservation of its own.
        /// </summary>
        private readonly IFunctionalSessionCordinatable parent;

        /// <summary>
        /// Expected to be a NodeSessionTarget, since the address and connection lookups cast to it.
        /// Dispose sets it to null.
        /// </summary>
        internal ISessionTarget target;
        private uint counter = 0; // Local counter used to keep track of the number of active sessions in progress.

        // Leave this as an object (for now?)
        internal object reserver = null;

        /// <summary>
        /// Set false when the public Enter starts and true after the public Leave, even if Leave
        /// threw; nothing else reads it except IsSessionClosed.
        /// </summary>
        private bool isSessionClosed;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores its arguments; no communication happens until Enter or a diagnostic
        /// operation is called.
        /// </summary>
        internal Session(IFunctionalSessionCordinatable parent, ISessionTarget target, INodeId nodeId)
        {
            this.NodeId = nodeId;
            this.parent = parent;
            this.target = target;
        }

        #endregion

        #region Public methods

        public INodeId NodeId { get; private set; }

        /// <summary>
        /// Reset ECUs and make sure one performs
        /// the corret stepts for this ECU.
        /// </summary>
        /// <param name="resetType">What reset type to use</param>
        /// <param name="forceReset">Forces a Reset even if it is reserved or has active sessions.</param>
        public void Reset(ECUResetSubfunction resetType, bool forceReset, MaximumResetTimes maximumResetTimes)
        {
            // The log text records only the reset type and the force flag.
            var m = $"Reset(resetType={resetType}, forceReset={forceReset})";

            ApiLogEnter(m);
            try
            {
                // Uses the session itself as the reserver, so this reservation can only be
                // released again by this session.
                InternalReset(this, resetType, forceReset, maximumResetTimes);
            }
            catch
            {
                throw;
            }
            finally
            {
                ApiLogLeave(m);
            }
        }

        /// <summary>
        /// Same as the other overload, but the reservation is taken and released under the caller's
        /// reserver object.
        /// </summary>
        public void Reset(object reserver, ECUResetSubfunction resetType, bool forceReset, MaximumResetTimes maximumResetTimes)
        {
            var m = $"Reset(resetType={resetType}, forceReset={forceReset})";


            ApiLogEnter(m);
            try
            {
                InternalReset(reserver, resetType, forceReset, maximumResetTimes);
            }
            catch
            {
                throw;
            }
            finally
            {
                ApiLogLeave(m);
            }
        }

        /// <summary>
        /// Unless forced, reserves the session for the whole reset, runs the reset and then waits
        /// for the ECU to wake. Afterwards it releases the reservation, but only if the reserver
        /// did not already hold it before the call.
        /// </summary>
        private void InternalReset(object reserver, ECUResetSubfunction resetType, bool forceReset, MaximumResetTimes maximumResetTimes)
        {
            var reservedHere = false;

            try
            {
                // If resetType is NOT force then we check for reserve count... else do not check.
                if (!forceReset)
                {
                    // Throws if the parent is reserved by someone else or the session is held by
                    // another reserver. The returned flag is true when this reserver already held
                    // the session.
                    reservedHere = InternalEnsureParentIsNotReservedAndReserve(reserver);
                }

                var broker = Tea2PlusContext.CommunicationBroker;

                var iso = GetIso14229();
                // The source address is the tester address tied to the connection behind these ISO
                // 14229 services.
                var sa = ConnectionToAddress<TesterAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(iso));

                var ta = ((NodeSessionTarget)target).nodeId.PhysicalAddress;

                // Physical request to the single ECU, carrying the chosen reset subfunction and
                // the per-type maximum reset times.
                var ecuResetTask = new EcuResetTask(iso, sa, ta, TAType.Physical, false, (byte)resetType, maximumResetTimes: maximumResetTimes, 0);
                // Read before the reset so the wrapping task can return the bus to this speed.
                var originalBaudRate = GetOriginalBusSpeed(broker, iso);

                SingleEcuAwakeDetectTask? detectAwakeAfterResetTask = null;

                // The factory runs after the reset task and builds the wake-up detection with
                // whatever part of the maximum reset time is still left. For example, with a
                // maximum of 5000 ms and 1200 ms already spent, it waits up to 3800 ms; if 6000 ms
                // were spent, it gets 0.
                var driver = new TaskDriver(new DefaultBusSpeedTask(ecuResetTask, false, originalBaudRate, 0,
                    (thisTask) =>
                    {
                        long maximumReactionTime = maximumResetTimes.GetMaximumResetTime((byte)resetType);
                        long elapsedTimeMs = thisTask.ElapsedTimeMs;
                        long remainingMs = maximumReactionTime > elapsedTimeMs ? maximumReactionTime - elapsedTimeMs : 0;

                        detectAwakeAfterResetTask = new SingleEcuAwakeDetectTask(iso, sa, ta, 0, remainingMs);
                        return detectAwakeAfterResetTask;
                    }));

                // Runs synchronously; by the time it returns, the captured
                // detectAwakeAfterResetTask is set if the factory was invoked.
                driver.Execute();

                // A failure of the reset itself takes precedence over any wake-up problem; a
                // failed state without an exception is not thrown.
                if (ecuResetTask.State == TaskState.Failed && ecuResetTask.Exception != null)
                {
                    throw log.Error(ecuResetTask.Exception);
                }

                // The null-conditional covers the case where no detection task was ever created.
                // If the restart exception wraps a cause, the cause is thrown; otherwise the
                // wrapper itself is thrown.
                if (detectAwakeAfterResetTask?.EcuRestartException != null)
                {
                    if (detectAwakeAfterResetTask.EcuRestartException.InnerException != null)
                    {
                        log.Debug($"{detectAwakeAfterResetTask.EcuRestartException.InnerException.Message}");
                        throw log.Error(detectAwakeAfterResetTask.EcuRestartException.InnerException);
                    }

                    log.Debug("EcuRestartException is missing inner exception");
                    throw log.Error(detectAwakeAfterResetTask.EcuRestartException);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // A forced reset never reserved anything, so there is nothing to release. A
                // reservation that the reserver already held before this call is kept.
                if (!forceReset && !reservedHere)
                {
                    UnReserve(reserver);
                }
            }
        }

        /// <summary>
        /// Holds the parent lock first and then the session lock, so the parent's reservation check
        /// and this session's reservation happen as one step.
        /// </summary>
        internal bool InternalEnsureParentIsNotReservedAndReserve(object reserver)
        {
            bool reservedHere;

            using var l = parent.SyncObject.EnterScope();

            ((IReservable)parent).EnsureNotReserved(reserver);

            using var lo = SyncObject.EnterScope();
            Reserve(reserver, out reservedHere);

            return reservedHere;
        }

        /// <summary>
        /// Converts the connection's recorded original bus speed into the identifier type the
        /// bus-speed task expects.
        /// </summary>
        private static BaudrateIdentifier GetOriginalBusSpeed(CommunicationBroking.ICommunicationBroker broker, Communication.Iso15765.ApplicationLayer.IDiagnosticServices appLayer)
        {
            return ServiceTask.Translate(broker.GetConnection(appLayer).OriginalBusSpeed);
        }

        /// <summary>
        /// Sets the entry count to zero without taking SyncObject and without calling Terminate or
        /// notifying the parent.
        /// </summary>
        internal void ClearCounter()
        {
            counter = 0;
        }

        /// <summary>
        /// Asks the ECU to keep receiving but stop transmitting both normal and network-management
        /// messages.
        /// </summary>
        public void DisableBroadcast()
        {
            ApiLogEnter(nameof(DisableBroadcast));
            try
            {
                ExecuteCommunicationControlTask(CommunicationControlSubFunction.enableRxAndDisableTx,
                    CommunicationTypeParameter.NormalCommunicationMessage | CommunicationTypeParameter.NetworkManagementCommunicationMessage);
            }
            finally
            {
                ApiLogLeave(nameof(DisableBroadcast));
            }
        }

        /// <summary>
        /// Restores both reception and transmission for the same two message types that
        /// DisableBroadcast turns off.
        /// </summary>
        public void EnableBroadcast()
        {
            ApiLogEnter(nameof(EnableBroadcast));
            try
            {
                ExecuteCommunicationControlTask(CommunicationControlSubFunction.enableRxAndTx,
                    CommunicationTypeParameter.NormalCommunicationMessage | CommunicationTypeParameter.NetworkManagementCommunicationMessage);
            }
            finally
            {
                ApiLogLeave(nameof(EnableBroadcast));
            }
        }

        /// <summary>
        /// Runs under the parent lock and then the session lock, so it cannot interleave with Enter
        /// or a reservation on this node.
        /// </summary>
        private void ExecuteCommunicationControlTask(CommunicationControlSubFunction subFunction, CommunicationTypeParameter communictationType)
        {
            using var l = parent.SyncObject.EnterScope();
            using var lo = SyncObject.EnterScope();

            var iso = GetIso14229();

            var taNodeIdAddr = ((NodeSessionTarget)target).nodeId.PhysicalAddress;

            // Addressing is tester to this ECU's physical address, using physical rather than
            // functional addressing.
            var ai = new AI(ConnectionToAddress<TesterAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(iso)), taNodeIdAddr, TAType.Physical);

            var taskInst = new CommunicationControlTask(iso, ai, subFunction, communictationType, false, false, 0);

            var driver = new TaskDriver(taskInst);

            driver.Execute();

            // Only a failed task that carries an exception is rethrown; any other outcome returns
            // normally.
            if (taskInst.State == TaskState.Failed && taskInst.Exception != null)
            {
                throw taskInst.Exception;
            }
        }

        /// <summary>
        /// Sends ControlDTCSetting with Off, so the ECU stops recording diagnostic trouble codes
        /// until EnableDtcSetting is called.
        /// </summary>
        public void DisableDtcSetting()
        {
            ApiLogEnter(nameof(DisableDtcSetting));
            try
            {
                ExecuteControlDtcSettingTask(DTCSettingType.Off);
            }
            finally
            {
                ApiLogLeave(nameof(DisableDtcSetting));
            }
        }

        public void EnableDtcSetting()
        {
            ApiLogEnter(nameof(EnableDtcSetting));
            try
            {
                ExecuteControlDtcSettingTask(DTCSettingType.On);
            }
            finally
            {
                ApiLogLeave(nameof(EnableDtcSetting));
            }
        }

        /// <summary>
        /// Uses the same lock order and addressing as the communication-control helper, but sends
        /// the DTC setting request with no extra option record.
        /// </summary>
        private void ExecuteControlDtcSettingTask(DTCSettingType dtcSetting)
        {
            using var l = parent.SyncObject.EnterScope();
            using var lo = SyncObject.EnterScope();

            var iso = GetIso14229();

            var taNodeIdAddr = ((NodeSessionTarget)target).nodeId.PhysicalAddress;

            var ai = new AI(ConnectionToAddress<TesterAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(iso)), taNodeIdAddr, TAType.Physical);
            var taskInst = new ControlDTCSettingTask(iso, ai, false, dtcSetting, null, false, 0);
            var driver = new TaskDriver(taskInst);

            driver.Execute();

            if (taskInst.State == TaskState.Failed && taskInst.Exception != null)
            {
                throw taskInst.Exception;
            }
        }

        /// <summary>
        /// Idempotent for the same owner: a repeat call by the current reserver sets
        /// alreadyReserved and changes nothing. A different owner gets
        /// SessionAlreadyReservedException, and a null owner gets ArgumentNullException.
        /// </summary>
        internal void Reserve(object reserver, out bool alreadyReserved)
        {
            using var l = SyncObject.EnterScope();

            alreadyReserved = false;

            ValidateReserverNotNull(reserver);

            if (this.reserver != null && this.reserver == reserver)
            {
                alreadyReserved = true;
                return;
            }

            // DoReserve is called without entering, so reserving alone leaves the counter
            // unchanged.
            ThrowFromDoReserve(DoReserve(reserver, false));
        }

        private static void ValidateReserverNotNull(object reserver)
        {
            if (reserver == null)
            {
                throw log.Error(new ArgumentNullException(nameof(reserver), "Reserver cannot be emtpy"));
            }
        }

        /// <summary>
        /// Maps the DoReserve result to an outcome: 0 returns normally, 2 throws, and any other
        /// value is ignored.
        /// </summary>
        private void ThrowFromDoReserve(int reserve)
        {
            switch (reserve)
            {
                case 0:
                    return;
                case 2:
                    throw log.Error(new SessionAlreadyReservedException(this));
            }
        }

        /// <summary>
        /// Returns 0 after claiming a free session (entering first if doEnter is set) and 2 when
        /// someone already holds it.
        /// </summary>
        private int DoReserve(object reserver, bool doEnter)
        {
            if (this.reserver == null)
            {
                if (doEnter)
                {
                    DoEnter(0);
                }

                this.reserver = reserver;
                return 0;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Returns false and keeps the reservation when a different owner holds it. Otherwise it
        /// clears the reservation and returns true, including when nothing was reserved.
        /// </summary>
        internal bool UnReserve(object reserver)
        {
            using var l = SyncObject.EnterScope();

            ValidateReserverNotNull(reserver);

            if (this.reserver != null && this.reserver != reserver)
            {
                return false;
            }

            this.reserver = null;

            return true;
        }

        private enum LogType
        {
            Enter,
            Leave
        }

        /// <summary>
        /// The closed flag is cleared before entering, so it reads false even if the entry then
        /// fails.
        /// </summary>
        public void Enter()
        {
            ApiLogEnter(nameof(Enter));
            isSessionClosed = false;
            try
            {
                Enter(0);

            }
            finally
            {
                ApiLogLeave(nameof(Enter));
            }
        }

        internal void Enter(int priority)
        {
            Enter(priority, null);
        }

        /// <summary>
        /// Enter this session. <br/>
        /// Automatically initialize if required.
        /// </summary>
        internal void Enter(int priority, object reserver)
        {
            using var l = parent.SyncObject.EnterScope();
            ((IReservable)parent).EnsureNotReserved(reserver);

            if (!DoEnter(priority))
            {
                throw log.Error(new SessionsReservedException(this.reserver));
            }
        }

        /// <summary>
        /// Every successful entry adds one to the counter. Initialization happens only when the
        /// count was zero and the parent accepts the child's entry. For example, the first Enter
        /// takes counter from 0 to 1 and initializes; a second Enter takes it to 2 with no
        /// initialization.
        /// </summary>
        private bool DoEnter(int priority)
        {
            using var lo = SyncObject.EnterScope();

            // Throws when automatic session handling is off, before the reservation is checked.
            EnsureAutomaticSessionHandlingOn();

            // Enter this session,
            // if I'm reservd then do not allow Enter
            if (reserver != null)
            {
                return false;
            }
            else // if I'm not reserved then
            {
                // enter parent.
                if (parent.ChildSessionEnter(this))
                {
                    // if I'm not actice, then I do the initialize.
                    if (counter == 0)
                    {
                        Initialize(priority);
                    }
                }

                counter++;
                return true;
            }
        }

        private void EnsureAutomaticSessionHandlingOn()
        {
            if (IsAtomaticSessionHandlingOff())
            {
                throw log.Error(new AutomaticSessionHandlingOffException(
                    "DiagnosticServices.AutomaticSessionHandling must be turned on in order to perform Enter or Leave on a physical session."));
            }
        }

        /// <summary>
        /// If reading the setting throws (for example after Dispose has cleared target), the
        /// exception is swallowed and handling is treated as on.
        /// </summary>
        private bool IsAtomaticSessionHandlingOff()
        {
            bool off = false;
            try
            {
                off = !GetIso14229().AutomaticSessionHandling;
            }
            catch { }
            return off;
        }

        /// <summary>
        /// Resolves the ISO 14229 diagnostic services for the connection stored in the
        /// NodeSessionTarget through the global communication broker.
        /// </summary>
        private Communication.Iso15765.ApplicationLayer.IDiagnosticServices GetIso14229()
        {
            var connection = ((NodeSessionTarget)target).connection;
            var iso = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(connection);

            return iso;
        }

        public bool TryEnter()
        {
            ApiLogEnter(nameof(TryEnter));
            try
            {
                return InternalTryEnter();

            }
            finally
            {
                ApiLogLeave(nameof(TryEnter));
            }
        }

        /// <summary>
        /// Returns false where Enter would throw: when automatic handling is off, when the parent
        /// is reserved, or when this session is reserved.
        /// </summary>
        private bool InternalTryEnter()
        {
            using var l = parent.SyncObject.EnterScope();

            if (IsAtomaticSessionHandlingOff())
            {
                return false;
            }

            if (parent.IsReserved())
            {
                return false;
            }

            return DoEnter(0);
        }

        /// <summary>
        /// Each of these three members always throws NotSupportedException; reserved entry goes
        /// through Reserve and Enter(priority, reserver) instead.
        /// </summary>
        [Obsolete("Not Supported ,required implementation due to interface.")]
        public void EnterReserved(object reserver)
        {
            throw new NotSupportedException("Not Supported ,required implementation due to interface.");
        }

        [Obsolete("Not Supported ,required implementation due to interface.")]
        public bool TryEnterReserved(object reserver)
        {
            throw new NotSupportedException("Not Supported ,required implementation due to interface.");
        }

        [Obsolete("Not Supported ,required implementation due to interface.")]
        public bool LeaveReserved(object reserver)
        {
            throw new NotSupportedException("Not Supported ,required implementation due to interface.");
        }


        /// <summary>
        /// Initializes internal target, which could communication setup directly or via a task
        /// </summary>
        internal void Initialize(int priority)
        {
            if (target != null)
            {
                target.Initialize(priority);
            }
        }

        /// <summary>
        /// Leave this session
        /// </summary>
        public void Leave()
        {
            ApiLogEnter(nameof(Leave));
            try
            {
                Leave(0);
            }
            finally
            {
                ApiLogLeave(nameof(Leave));
                // Set in finally, so the session reads as closed even when Leave threw.
                isSessionClosed = true;
            }
        }

        /// <summary>
        /// Leave this session
        /// </summary>
        /// <param name="priority">Priority flags for this command, allows to put commands in queue.</param>
        internal void Leave(int priority)
        {
            using var lo = SyncObject.EnterScope();

            EnsureAutomaticSessionHandlingOn();

            if (counter > 0)
            {
                counter--;
                if ((counter == 0) && (parent.ChildSessionLeave(this)))
                {
                    Terminate(priority);
                }
            }
        }

        /// <summary>
        /// Terminates internal target, which could communication setup directly or via a task
        /// </summary>
        private void Terminate(int priority)
        {
            if (target != null)
            {
                target.Terminate(priority);
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Counter concerning sessions on this phsycial
        /// </summary>
        public uint Counter
        {
            get
            {
                using var l = SyncObject.EnterScope();

                return counter;
            }
            internal set
            {
                using var l = SyncObject.EnterScope();

                counter = value;
            }
        }

        /// <summary>
        /// True while at least one Enter has not been matched by a Leave.
        /// </summary>
        public bool IsActive
        {
            get
            {
                using var l = SyncObject.EnterScope();

                return counter != 0;
            }
        }

        #endregion

        #region ISession

        /// <summary>
        /// The explicit ISession members below only forward to the internal implementations, so
        /// both entry paths share the same locking and counting.
        /// </summary>
        bool ISession.IsActive => IsActive;

        System.Threading.Lock ISession.SyncObject => SyncObject;

        uint ISession.Counter { get { return Counter; } set { Counter = value; } }

        void ISession.Initialize(int priority)
        {
            Initialize(priority);
        }

        void ISession.Enter(int priority)
        {
            Enter(priority);
        }

        void ISession.Enter(int priority, object reserver)
        {
            Enter(priority, reserver);
        }

        void ISession.Leave(int priority)
        {
            Leave(priority);
        }

        void ISession.Reserve(object reserver, out bool alreadyReserved)
        {
            Reserve(reserver, out alreadyReserved);
        }

        bool ISession.UnReserve(object reserver)
        {
            return UnReserve(reserver);
        }

        /// <summary>
        /// Reflects only this session's own reservation, not the parent's.
        /// </summary>
        public bool IsReserved
        {
            get
            {
                using var l = SyncObject.EnterScope();

                return reserver != null;
            }
        }

        /// <summary>
        /// After this, Initialize and Terminate are no-ops, and anything that casts target for its
        /// address or connection fails.
        /// </summary>
        public void Dispose()
        {
            using var l = SyncObject.EnterScope();

            this.target = null;
        }

        #endregion
        #region Certification Helper
        /// <summary>
        /// Separate "API" log stream that records the entry and exit of each public operation.
        /// </summary>
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        private void ApiLogEnter(string method)
        {
            ApiLog(method, LogType.Enter);
        }

        private void ApiLogLeave(string method)
        {
            ApiLog(method, LogType.Leave);
        }

        /// <summary>
        /// Writes lines like "Session[id].Enter ENTER." through TryLog, so logging is kept apart
        /// from the operation being logged.
        /// </summary>
        private void ApiLog(string method, LogType logType)
        {
            Logging.BothLogs.TryLog(() =>
            {
                APILog.API("Session[{0}].{1} {2}.", GetIdString(), method, logType == LogType.Enter ? "ENTER" : "LEAVE");
            });
        }

        /// <summary>
        /// Tea2Plus node ids are shown in hex; any other node id uses its own ToString.
        /// </summary>
        private string GetIdString() =>
           NodeId is Tea2PlusNodeId id ? id.ToHexString() : NodeId.ToString();

        #endregion

        public override string ToString()
        {
            return NodeId.ToString();
        }

        /// <summary>
        /// Reports only the flag set by the public Enter and Leave; the internal priority overloads
        /// do not change it.
        /// </summary>
        public bool IsSessionClosed()
        {
            return isSessionClosed;
        }
    }
}
