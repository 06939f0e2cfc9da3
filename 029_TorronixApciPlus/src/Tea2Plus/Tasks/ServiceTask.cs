/*
 * Runs a single diagnostic request/response exchange for one service identifier (SI) and target
 * address (TA), and retries it when the communication channel or the target reports it is busy.
 * Execute resets state and first tries any pending recovery step. Otherwise the derived
 * ExecuteRequest sends the request through BeforeSendingRequest, which subscribes ReqConfirm,
 * Confirm and AppLayerEvent on the service. Those handlers filter events by state, address and SI,
 * then end the task through one of the Conclude overloads, which record statistics and timing,
 * unsubscribe and release any channel reservation. RetryManager tracks how long one kind of busy
 * condition has lasted, against shared static timeout and interval tables. Retries are made by
 * setting the task back to Idle instead of concluding it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Threading = System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;
using TAType = Torronix.ApciPlus.Utilities.TAType;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Tea2Plus.Entities;
using IReservable = Torronix.ApciPlus.Handlers.ApplicationLayerBase.IReservable;
using Result = Torronix.ApciPlus.Communication.ApplicationLayerBase.Result;
using NetworkLayerResult = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    #region RetryManager

    /// <summary>
    /// Type of retry.
    /// </summary>
    enum RetryType
    {
        /// <summary>
        /// Handler busy retry. "Not possible to obtain exclusive access to ..." retry.
        /// </summary>
        HandlerBusy,
        /// <summary>
        /// Busy repeat request retry.
        /// </summary>
        BusyRepeatRequest,
    }

    /// <summary>
    /// Tracks one active retry condition at a time. A single stopwatch measures time since the
    /// first error of the current kind, and the latest exception is stored per kind. The timeout
    /// and interval tables are static, so every instance and every ServiceTask reads and writes the
    /// same values through the static properties of ServiceTask.
    /// </summary>
    class RetryManager
    {
        // Timeout values.
        public static readonly Dictionary<RetryType, int> timeouts = new()
        {
            { RetryType.HandlerBusy, 60000 },
            { RetryType.BusyRepeatRequest, 16000 },
        };

        // Retry interval values.
        public static readonly Dictionary<RetryType, int> retryIntervals = new()
        {
            { RetryType.HandlerBusy, 30000 },
            { RetryType.BusyRepeatRequest, 0 },
        };

        public RetryManager() { }

        /// <summary>
        /// True while an exception is recorded for this retry type, meaning Error was called for it
        /// and it has not yet been removed or concluded.
        /// </summary>
        public bool Exists(RetryType retryType)
        {
            return retryExceptions.ContainsKey(retryType);
        }

        /// <returns>Retry interval in ms</returns>
        public int Error(RetryType retryType, Exception exception, int? timeoutMs = null, int? retryIntervalMs = null)
        {
            // Switching to a different retry type first ends the previous one, which resets the
            // stopwatch so that the new type's timeout counts from zero.
            if (currentControlledRetryType != null && currentControlledRetryType != retryType)
            {
                Conclude();
            }

            currentControlledRetryType = retryType;
            retryExceptions[retryType] = exception;
            // Start on a stopwatch that is already running keeps it running, so repeated errors of
            // the same type add to one elapsed time. They do not restart the timeout.
            stopwatch.Start();
            // An explicit interval argument overrides the table. For example, HandlerBusy with no
            // override returns 30000 ms.
            return retryIntervalMs ?? retryIntervals[retryType];
        }

        public bool IsTimeout()
        {
            // No stopwatch running means no error has been recorded since the last conclusion, so
            // nothing can have timed out.
            if (!stopwatch.IsRunning)
            {
                return false;
            }

            var retryType = currentControlledRetryType;
            if (retryType == null)
            {
                return false;
            }

            // Worked example for HandlerBusy with a 60000 ms limit. Errors at elapsed 0 s and 30 s
            // are not timeouts. An error at 60 s or later is a timeout, because the check uses >=.
            var timeLimit = timeouts[retryType.Value];
            var timeSpan = stopwatch.Elapsed;
            bool isTimeout = timeSpan.TotalMilliseconds >= timeLimit;
            if (isTimeout)
            {
                // Reaching the limit clears the type, the stopwatch and all stored exceptions.
                // After this call, IsRetryingEnabled is false and GetTimeoutException returns
                // null.
                Conclude();
                return true;
            }

            return false;
        }

        /// <summary>
        /// If timeout is configured, but retrying is not enabled, then return the timeout exception.
        /// This preserves backwards compatibility.
        /// </summary>
        /// <returns></returns>
        public Exception? GetTimeoutException()
        {
            // Returns null when no retry type is current, which includes the state right after
            // IsTimeout has concluded.
            var retryType = currentControlledRetryType;
            if (retryType == null)
            {
                return null;
            }

            var timeLimit = timeouts[retryType.Value];
            Exception? exception = retryExceptions[retryType.Value];

            // The stored exception is returned only when the stopwatch is stopped and the current
            // type has a positive limit.
            if (!IsRetryingEnabled && timeLimit > 0)
            {
                return exception;
            }

            return null;
        }

        /// <summary>
        /// Returns the manager to its initial state: no current type, a stopped stopwatch at zero,
        /// and no stored exceptions.
        /// </summary>
        private void Conclude()
        {
            currentControlledRetryType = null;
            stopwatch.Stop();
            stopwatch.Reset();

            foreach (var retryType in retryExceptions.Keys)
            {
                Remove(retryType);
            }
        }

        /// <summary>
        /// Retrying counts as enabled exactly while the stopwatch runs, meaning between the first
        /// Error call and the next conclusion.
        /// </summary>
        public bool IsRetryingEnabled
        {
            get
            {
                return stopwatch.IsRunning;
            }
        }

        /// <summary>
        /// Forgets the exception for one type but leaves the stopwatch and current type unchanged.
        /// </summary>
        public void Remove(RetryType retryType)
        {
            retryExceptions.Remove(retryType);
        }

        private readonly Dictionary<RetryType, Exception?> retryExceptions = [];

        private readonly System.Diagnostics.Stopwatch stopwatch = new();

        /// <summary>
        /// The retry kind whose timeout the stopwatch is measuring. It is null when idle.
        /// </summary>
        private RetryType? currentControlledRetryType = null;

        /// <summary>
        /// Public entry point for ServiceTask.StopRetrying. It drops all retry state at once.
        /// </summary>
        public void StopRetrying()
        {
            Conclude();
        }
    }

    #endregion

    /// <summary>
    /// Class which holds all common functionality for TEA2Plus service tasks.
    /// </summary>
    abstract class ServiceTask : Architecture.Tasks.Task
    {
        /// <summary>
        /// Convenience constructor for services that always expect a positive response.
        /// </summary>
        internal ServiceTask(IDiagnosticServices appLayer, IServiceBase service, ushort sa, ushort ta, TAType taType, int priority)
        :this(appLayer, service, sa, ta, taType, false, priority)
        {}

        /// <summary>
        /// Wraps the application layer and source address in a provider and takes the SI from the
        /// given service, so later lookups of Service go back through AppLayer by this SI.
        /// </summary>
        internal ServiceTask(IDiagnosticServices appLayer, IServiceBase service, ushort sa, ushort ta, TAType taType, bool suppressPositiveResponse, int priority)
        :this(new ApplicationLayerProvider(appLayer, sa), service.SI, ta, taType, suppressPositiveResponse, priority)
        {}

        /// <summary>
        /// Lowest-level constructor. sa is not stored here; it is read from the provider's
        /// TesterAddress each time.
        /// </summary>
        internal ServiceTask(IApplicationLayerProvider provider, byte si, ushort ta, TAType taType, bool suppressPositiveResponse, int priority)
        : base(priority)
        {
            this.provider = provider;
            this.si = si;
            this.ta = ta;
            this.taType = taType;
            this.suppressPositiveResponse = suppressPositiveResponse;
            this.sessionEnterRetried = false;
            // The NRC78 timeout defaults to 42000 ms and can be changed through the internal
            // property.
            Nrc78Timeout = 42000;
        }

        #region Protected Abstract
        /// <summary>
        /// Performs the specific request.
        /// </summary>
        protected abstract void ExecuteRequest();

        /// <summary>
        /// Performs the specific handling of the confirm.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns>true: continue to FinalizeConfirm, false: don't</returns>
        protected abstract bool HandleConfirm(BaseConfirmParams parameters);
        #endregion

        /// <summary>
        /// Installs a handler that leaves security before a busy-repeat-request wait and re-enters
        /// it on the next Execute, through GotoIdleAfterSleep and PerformRecovery.
        /// </summary>
        public void LeaveEnterSecurityAtBusyRepeatRequest(Tea2PlusNode node, byte accessLevel, ISecurityData securityData, Fingerprint fingerprint)
        {
            this.busyRepeatRequestHandler = new BusyRepeatRequestHandler(this, node, accessLevel, securityData, fingerprint);
        }

        private readonly IApplicationLayerProvider provider;
        /// <summary>
        /// Limits the session-enter recovery in ShallTryToRecover to one attempt per task.
        /// </summary>
        private bool sessionEnterRetried;
        /// <summary>
        /// The negative-response exception kept while a session-enter retry is pending.
        /// EnterSessionIfEntered concludes with it if the retry cannot be made.
        /// </summary>
        private Exception? savedException = null;
        /// <summary>
        /// Set by ShallTryToRecover and consumed by the next PerformRecovery. It makes that Execute
        /// enter the session instead of sending the request.
        /// </summary>
        private bool retryAfterServiceNotSupported;
        IIso15765ChannelStatistics? startIso15765Statistics;
        IIso15765ChannelStatistics? endIso15765Statistics;
        /// <summary>
        /// Signalled by StopRetrying. It ends a busy-repeat-request sleep early and concludes the
        /// task with the busy exception.
        /// </summary>
        ManualResetEvent stopEvent = new(false);
        /// <summary>
        /// Ensures the progress tracker, the start statistics and the start time point are captured
        /// only on the first Execute, not on each retry.
        /// </summary>
        bool isFirstExecute = true;
        /// <summary>
        /// Counts request attempts, meaning each Execute that reaches ExecuteRequest plus each
        /// session re-entry. It is reported through ServiceStatistics.
        /// </summary>
        long executeRequestCount;
        readonly RetryManager retryManager = new();
        /// <summary>
        /// Reset before ExecuteRequest and set by BeforeSendingRequest. Execute asserts on it to
        /// catch derived tasks that send without registering handlers.
        /// </summary>
        bool isBeforeSendingRequestCalled = false;
        /// <summary>
        /// True between Reserve and UnReserve. It keeps UnReserve from releasing a reservation this
        /// task does not hold.
        /// </summary>
        bool isReserved;
        /// <summary>
        /// Reservation length in ms passed to IReservable.Reserve.
        /// </summary>
        private const int ReservationDurationMs = 30000;
        protected readonly byte si;
        protected ushort ta;
        protected TAType taType;
        protected bool suppressPositiveResponse;
        bool isRequestConfirmed;
        /// <summary>
        /// Holds TimeMonitor indices: Start and End are time point indices and Duration is the
        /// index of the success measurement. All start at -1 until InitMonitoring assigns them.
        /// </summary>
        Measurement measurement = new(-1, -1, -1);
        /// <summary>
        /// Index of the failure measurement, which uses the same start and end points as the
        /// success measurement.
        /// </summary>
        int measurementFailedIndex;
        /// <summary>
        /// Reservation context returned by Reserve. It must be passed back to UnReserve.
        /// </summary>
        int context = -1;
        BusyRepeatRequestHandler? busyRepeatRequestHandler;
        #region Public Methods

        /// <summary>
        /// Called when the task is no more used.
        /// </summary>
        public override void Dispose()
        {
            // Releases a channel reservation if one is still held. It does nothing otherwise.
            UnReserve();
        }

        #region Public Properties

        /// <summary>
        /// Gives access to statistics for the last execution.
        /// </summary>
        public ServiceStatistics ServiceStatistics
        {
            get
            {
                // A new snapshot is built on each read. The end statistics stay null until the
                // task concludes.
                return new ServiceStatistics(this.startIso15765Statistics, this.endIso15765Statistics, this.executeRequestCount);
            }
        }
        #endregion
        #endregion

        #region Internal Methods
        #region Internal Properties
        internal bool IsRequestConfirmed { get { return isRequestConfirmed; } }
        internal ushort SA { get { return sa; } }
        internal ushort TA { get { return ta; } }
        internal TAType TAType { get { return taType; } }
        internal bool SuppressPositiveResponse { get { return suppressPositiveResponse; } }
        /// <summary>
        /// Gets or sets timeout value for NRC78 in ms.
        /// </summary>
        internal uint Nrc78Timeout { get; set; }
        #endregion
        #endregion

        #region Private Methods
        protected override string LocalToString(int nestingLevel)
        {//                 previous    SA  TA  TAType    
            // X2 pads SA and TA to at least two hex digits. Wider values print in full.
            const string s = "{0}, SA={1:X2}, TA={2:X2}, TAType={3}";
            return string.Format(s, base.LocalToString(nestingLevel), sa, ta, taType);
        }

        #region Called from Derived Classes
        /// <summary>
        /// Called from derived classes when conclusion reached.
        /// </summary>
        /// <param name="state"></param>
        protected void Conclude(TaskState state)
        {
            // End statistics are taken before the state changes, so observers of the new state see
            // complete statistics.
            this.endIso15765Statistics = GetCurrentStatistics();
            Clock(measurement.End);
            Add(measurement);
            // Handlers are removed and the reservation released only after the state is set. Any
            // late event that arrives afterwards is dropped by the Busy-state checks in the
            // handlers.
            this.Set(state);
            UnRegisterHandlersOnService();
            UnReserve();
        }

        /// <summary>
        /// Called from derived classes when conclusion reached.
        /// </summary>
        /// <param name="exception"></param>
        protected void Conclude(Exception exception)
        {
            // Failure path. It records the failed-measurement index with the shared start and end
            // points, then stores the exception as the task result.
            Check.NotNull.Require(log, exception, "exception");
            this.endIso15765Statistics = GetCurrentStatistics();
            Clock(measurement.End);
            Add(measurementFailedIndex, measurement.Start, measurement.End);
            this.Set(exception);
            UnRegisterHandlersOnService();
            UnReserve();
        }

        protected bool IsConcludedByTimeout
        {
            get
            {
                // A functional request or a suppressed positive response gets no positive reply to
                // complete on. Such tasks complete on the OkToSendNextMessage application layer
                // event instead of in FinalizeConfirm.
                return this.taType == TAType.Functional || this.suppressPositiveResponse;
            }
        }
        #endregion

        #region ReqConfirm - handler for requeset confirmation
        // This method is registered to handle ReqConfirm from
        // all our referenced services.
        // Filter to the TA we are communicating with.
        private void ReqConfirm(ReqConfirmParams parameters)
        {
            // Handlers stay subscribed across Idle periods in some retry paths, so events are
            // ignored unless this task currently has a request outstanding.
            if (this.State != TaskState.Busy)
            {
                 log.privateLog.Trace("ReqConfirm but task not Busy. Ignored.");
                 return;
            }

            // The handler receives confirmations for every request on the service. Only the
            // matching target address and addressing type concern this task.
            if (parameters.AddressInfo.TA != this.ta || parameters.AddressInfo.TAType != this.taType)
            {
                log.privateLog.Trace($"ServiceTask.ReqConfirm TA:{parameters.AddressInfo.TA}, TAType:{parameters.AddressInfo.TAType.ToString()} not for me (TA:{this.ta} TAType:{this.taType.ToString()}");
                return;
            }

            if (parameters.SI != this.si)
            {
                log.privateLog.Trace($"ServiceTask.ReqConfirm SI:{parameters.SI} Wrong SI (this.SI:{this.si} TA:{this.ta})");
                return;
            }

            // A failed send ends the task immediately with a communication exception.
            // ConcludeWithLog lets derived tasks suppress the log entry only.
            if (parameters.Result != Result.Positive)
            {
                var exception = CreateException(parameters);
                if (ConcludeWithLog(exception))
                {
                    log.privateLog.Error(exception);
                }

                Conclude(exception);
                return;
            }

            log.privateLog.Trace($"HandleRequestConfirm this.ta: {this.ta}");
            // A positive send confirmation only marks the request as confirmed. Response confirms
            // are ignored until this flag is set, as checked in IsConfirmOk.
            if (HandleReqConfirm(parameters))
            {
                FinalizeReqConfirm(parameters);
            }
        }
        #endregion

        /// <summary>
        /// Performs the specific handling of Request Confirm.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns>true: continue to FinalizeReqConfirm, false: don't</returns>
        protected virtual bool HandleReqConfirm(BaseConfirmParams parameters)
        {
            return true;
        }

        protected void FinalizeReqConfirm(ReqConfirmParams parameters)
        {
            // Enables IsConfirmOk to accept responses for the current attempt. InitExecution
            // clears it on each Execute.
            this.isRequestConfirmed = true;
        }

        #region Confirm - handler for confirmation
        public void Confirm(BaseConfirmParams parameters)
        {
            // Confirms that arrive while the task is Idle between retries, or after conclusion,
            // are dropped.
            if(this.State != TaskState.Busy)
            {
                log.privateLog.Trace("Confirm but task not Busy. Ignored.");
                return;
            }

            // For physical requests the responder's SA must equal this task's TA. Functional
            // requests accept a response from any responder.
            if (this.taType == TAType.Physical && parameters.AddressInfo.SA != this.ta)
            {
                log.privateLog.Trace($"ServiceTask.Confirm SA:{parameters.AddressInfo.SA}, not for me (TA:{this.ta})");
                return;
            }

            // IsConfirmOk handles every negative response itself and returns false for it. The
            // exception is the busy-repeat-request case configured as positive, where
            // isActualConfirm becomes false.
            if (!IsConfirmOk(parameters, out bool isActualConfirm)) { return; }

            if (isActualConfirm)
            {
                // A positive response must carry the request SI with bit 0x40 set, for example
                // 0x22 becomes 0x62. This check is skipped for a busy reply treated as positive.
                if (parameters.SI != GetResponseSI(this.si))
                {
                    log.privateLog.Trace($"ServiceTask.Confirm: SI:{parameters.SI} Wrong SI (this.ResponseSI:{GetResponseSI(this.si)}, TA:{this.ta})");
                    return;
                }
                log.privateLog.Trace($"HandleConfirm this.ta: {this.ta}");
            }
            else
            {
                log.privateLog.Trace($"HandleConfirm (not an Actual Confirm) this.ta: {this.ta}");
            }

            // A derived task can stop completion by rejecting the sub-function or by returning
            // false from HandleConfirm, for example to wait for further responses.
            if (CheckSubFunction(parameters) && HandleConfirm(parameters))
            {
                FinalizeConfirm(parameters);
            }
        }
        #endregion
        /// <summary>
        /// May be overridden by derived classes to check for sub-function 
        /// support.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        internal virtual bool CheckSubFunction(BaseConfirmParams parameters)
        {
            return true;
        }

        /// <summary>
        /// Perform any activities for negative confirms.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="exception"></param>
        /// <returns>true: continue to FinalizeNegativeConfirm, false: don't</returns>
        protected virtual bool HandleNegativeConfirm(NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
        {
            return true;
        }

        protected void FinalizeConfirm(BaseConfirmParams parameters)
        {
            // Tasks concluded by timeout ignore positive confirms for completion and wait for the
            // OkToSendNextMessage event.
            if (!this.IsConcludedByTimeout)
            {
                this.Conclude(TaskState.Completed);
            }
        }

        protected void FinalizeNegativeConfirm(Exception exception)
        {
            // Uses the shared log, not the private one, so negative responses are always reported
            // before the task fails.
            log.Error(exception);
            Conclude(exception);
        }

        /// <summary>
        /// Runs on a thread-pool task after a busy-repeat-request reply. Handlers are already
        /// unsubscribed at this point, so the task neither receives events nor concludes during the
        /// sleep.
        /// </summary>
        private void GotoIdleAfterSleep(int sleepTime, Exception exception)
        {
            log.privateLog.Trace("BusyRepeatRequest: Stay Busy.");
            // If leaving security fails, the task ends with that error and does not sleep.
            if (busyRepeatRequestHandler != null)
            {
                try
                {
                    busyRepeatRequestHandler.LeaveSecurity();
                }
                catch(Exception e)
                {
                    log.Error(e);
                    Conclude(e);
                    return;
                }
            }

            // WaitOne returns true only when StopRetrying signals stopEvent within sleepTime ms.
            // With the default interval of 0 the check is immediate.
            if (stopEvent.WaitOne(sleepTime, false))
            {
                Conclude(exception);
            }
            else
            {
                // Going back to Idle makes the task eligible for another Execute, which re-enters
                // security in PerformRecovery if it was left.
                this.Set(TaskState.Idle);
            }
        }

        /// <summary>
        /// When set, a busy-repeat-request reply passes to HandleConfirm as a non-actual confirm
        /// instead of starting the retry logic.
        /// </summary>
        protected bool TreatBusyRepeatRequestAsPositiveConfirm { get; set; }

        private bool IsConfirmOk(BaseConfirmParams parameters, out bool isActualConfirm)
        {
            // Defaults to an actual confirm. Only the busy-as-positive branch changes this.
            isActualConfirm = true;

            // Responses that arrive before the send confirmation are not treated as responses to
            // this attempt.
            if (!this.isRequestConfirmed)
            {
                return false;
            }

            if (parameters.Result != Result.Positive)
            {
                var negativeParams = parameters as NegativeConfirmParams;
                Check.NotNull.Require(log, parameters.Result, "parameters.Result");
                // A negative response for another SI belongs to a different request to the same
                // target.
                if (negativeParams!.SI != this.si)
                {
                    log.privateLog.Warn(string.Format("Negative response SI=0x{0:x2} not for this (SI=0x{1:x2}, TA=0x{2:x2}) task.",
                                                           negativeParams.SI, this.si, this.ta));
                    return false;
                }

                var exception = new Iso14229NegativeResponseException(parameters.AddressInfo.SA, negativeParams!.SI, negativeParams.responseCode);

                // Code 0x21 is handled as busy-repeat-request. It either passes as positive or
                // goes into the BusyRepeatRequest retry cycle.
                if (negativeParams.responseCode == 0x21)
                {
                    if (TreatBusyRepeatRequestAsPositiveConfirm)
                    {
                        isActualConfirm = false;
                        return true;
                    }

                    // The virtual interval getter lets derived tasks change how long to sleep
                    // between repeats. With the defaults the interval is 0 and the limit is 16000
                    // ms from the first 0x21.
                    int retryInterval = retryManager.Error(RetryType.BusyRepeatRequest, exception, GetBusyRepeatRequestTimeoutMs(), GetBusyRepeatRequestRetryIntervalMs());
                    if (retryManager.IsTimeout())
                    {
                        // Timeout message set in GetTimeoutException, else the busy response itself.
                        var timeoutException = retryManager.GetTimeoutException() ?? exception;
                        // IsTimeout has already concluded the manager here, so this check sees the
                        // stopwatch stopped.
                        if (retryManager.IsRetryingEnabled)
                        {
                            log.Error(timeoutException);
                        }
                        // The retry window has been used up, so the task fails with the chosen
                        // exception.
                        Conclude(timeoutException);
                    }
                    else
                    {
                        // Unsubscribing before the sleep keeps late events from reaching the Idle
                        // task. The next Execute subscribes again through BeforeSendingRequest.
                        UnRegisterHandlersOnService();
                        // The sleep runs off the calling thread, so the confirm handler returns at
                        // once and the task stays Busy until GotoIdleAfterSleep sets Idle or
                        // concludes.
                        _ = Threading.Task.Run(() =>
                        {
                            GotoIdleAfterSleep(retryInterval, exception);
                        });
                    }
                }
                else if (!ShallTryToRecover(negativeParams.responseCode, exception) && HandleNegativeConfirm(negativeParams, exception))
                {
                    this.FinalizeNegativeConfirm(exception);
                }

                // Every negative response returns false here, so Confirm never calls HandleConfirm
                // for it.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Perform recovery which has been scheduled by ShallTryToRecover.
        /// </summary>
        /// <returns></returns>
        private bool PerformRecovery()
        {
            // A pending session-enter retry takes this Execute; no request is sent until the
            // following Execute.
            if (this.retryAfterServiceNotSupported)
            {
                this.retryAfterServiceNotSupported = false;
                // savedException is always set together with the flag in ShallTryToRecover, so it
                // is not null here.
                EnterSessionIfEntered(this.savedException!);
                return true;
            }

            // Security left during a busy wait is restored first. Then the task returns to Idle,
            // so the request is resent on the next Execute.
            if (busyRepeatRequestHandler != null && busyRepeatRequestHandler.HasLeftSecurity)
            {
                try
                {
                    // A failure to re-enter security ends the task. It still returns true so that
                    // Execute does not send the request.
                    busyRepeatRequestHandler.EnterSecurity();
                }
                catch (Exception e)
                {
                    Conclude(e);
                    return true;
                }
                Set(TaskState.Idle);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inspect received response code.
        /// </summary>
        /// <param name="responseCode"></param>
        /// <param name="originalException"></param>
        /// <returns></returns>
        private bool ShallTryToRecover(byte responseCode, Exception originalException)
        {
            try
            {
                // Recovery is tried at most once per task, only for physical requests, and never
                // when the task's own SI is 0x10.
                if (!this.sessionEnterRetried &&
                    this.taType == TAType.Physical
                    && si != 0x10)
                {
                    // Only response codes 0x7F and 0x7E start a session-enter retry. Any other
                    // negative code goes to HandleNegativeConfirm.
                    if (responseCode == 0x7F
                        || responseCode == 0x7E)
                    {
                        log.Debug("Evaluating to enter Extended session and retrying.");
                        UnRegisterHandlersOnService();
                        // State for PerformRecovery is saved before going Idle, so that the next
                        // Execute finds it.
                        this.sessionEnterRetried = true;
                        this.savedException = originalException;
                        this.retryAfterServiceNotSupported = true;
                        this.Set(TaskState.Idle);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors during the check are logged and treated as no recovery. The negative
                // response then takes the normal failure path.
                log.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Assess whether Enter Session should be Entered and retried.
        /// </summary>
        /// <param name="originalException"></param>
        private void EnterSessionIfEntered(Exception originalException)
        {
            using (log.privateLog.Method("EnterSessionIfEntered"))
            {
                try
                {
                    // The TesterPresent delay check only applies when the application layer
                    // supports that monitoring. A non-null result ends the task instead of
                    // retrying.
                    if (this.AppLayer is ITesterPresentDelayMonitoring tpDelayMonitoring)
                    {
                        Exception? testerPresentDelayException = tpDelayMonitoring.GetTesterPresentDelayException(new AI(sa, ta, taType), originalException);
                        if (testerPresentDelayException != null)
                        {
                            log.Debug("Extended session evaluation result: No retrying due to TesterPresent delay.");
                            Conclude(testerPresentDelayException);
                            return;
                        }
                    }

                    // Uses the session coordinator of this task's connection, keyed by the
                    // application layer.
                    ISessionManager manager = Tea2PlusContext.SessionManager;
                    var connection = Tea2PlusContext.CommunicationBroker.GetConnection(this.AppLayer);
                    ISessionCoordinator coordinator = manager.SessionCoordinators[connection];
                    // The coordinator lock is held while reading the node session and the
                    // reserver, so the reservation cannot change during the decision.
                    using (coordinator.SyncObject.EnterScope())
                    {
                        var session = coordinator.NodeSessions[new Tea2PlusNodeId(ta)];
                        // Retries only when no session holds the coordinator reservation, or when
                        // this node's own session holds it.
                        if (coordinator.Reserver is null || coordinator.Reserver == session)
                        {
                            using (session.SyncObject.EnterScope())
                            {
                                // A positive counter is the condition for re-initialising the
                                // session and retrying. With a counter of 0 the code falls through
                                // and fails with the original error.
                                if (session.Counter > 0)
                                {
                                    // The session re-entry counts as a request attempt in
                                    // ServiceStatistics.
                                    this.IncrementRequestCount();
                                    // Session.Initialize runs with this task's priority. The
                                    // request itself is resent on the following Execute, after the
                                    // task goes Idle.
                                    session.Initialize(this.Priority);
                                    log.Debug("Entered Extended session. Retrying.");
                                    this.Set(TaskState.Idle);
                                    return;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);
                }

                // Reached when no retry was made, including after a caught exception. The original
                // negative response becomes the task's result.
                log.Debug("Extended session evaluation result: No retrying.");
                log.Error(originalException);
                Conclude(originalException);
            }
        }

        /// <summary>
        /// Default 16000 ms from the shared table. Derived tasks can override it.
        /// </summary>
        protected virtual int GetBusyRepeatRequestTimeoutMs()
        {
            return RetryManager.timeouts[RetryType.BusyRepeatRequest];
        }

        /// <summary>
        /// Default 0 ms from the shared table. A derived task can override it to space out repeats.
        /// </summary>
        protected virtual int GetBusyRepeatRequestRetryIntervalMs()
        {
            return RetryManager.retryIntervals[RetryType.BusyRepeatRequest];
        }

        byte GetResponseSI(byte requestSI)
        {
            // Sets the 0x40 bit on the task's own SI. For example, 0x10 becomes 0x50.
            return (byte)(this.si | 0x40);
        }

        protected void LoadCommonParams(BaseRequestParams requestParams)
        {
            // Every request built by derived tasks gets this task's addressing and suppress flag,
            // so the event filters in the handlers match it.
            requestParams.AddressInfo = new AI(this.sa, this.ta, this.taType);
            requestParams.SuppressPositiveResponse = this.suppressPositiveResponse;
        }
        #region AppLAyerEvent - handler for application layer events
        // This method is registered to handle AppLayer events from
        // all our referenced services.
        // Filter to this service and TA or FA that we communicating with.
        public virtual void AppLayerEvent(TimeoutInfo info)
        {
            // Timeout events for an Idle or concluded task are ignored.
            if(this.State != TaskState.Busy)
            {
                log.privateLog.Trace("AppLayerEvent but task not Busy. Ignored.");
                return;
            }

            // Both the addressing and the SI must match. Otherwise the event belongs to another
            // request on the same service.
            if (!info.ConcernsRequest(new AI(this.sa, this.ta, this.taType))
                || (byte)info.SI != this.si)
            {
                log.privateLog.Trace(string.Format("ServiceTask.AppLAyerEvent: SA:{0},TA:{1},TAType:{2}, SI:{3} not for me (SA:{4},TA:{5},TAType:{6}, SI:{7})",
                                                                         info.SDU.SA, info.SDU.TA, info.SDU.TAType, info.SI, this.sa, this.ta, this.taType, this.si));
                return;
            }

            log.privateLog.Trace(string.Format("HandleApplayerEvent this.ta: {0}", this.ta));
            if (HandleAppLayerEvent(info))
            {
                FinalizeAppLayerEvent(info);
            }
        }
        #endregion

        /// <summary>
        /// Performs the specific handling of the app layer event.
        /// </summary>
        /// <param name="info"></param>
        /// <returns>true: continue to FinalizeAppLayerEvent, false: don't</returns>
        protected virtual bool HandleAppLayerEvent(TimeoutInfo info)
        {
            return true;
        }

        protected void FinalizeAppLayerEvent(TimeoutInfo info)
        {
            // OkToSendNextMessage is the success signal only for tasks concluded by timeout. Other
            // tasks ignore it and wait for a Confirm.
            if (info.TimeoutType == TimeoutType.OkToSendNextMessage)
            {
                if (this.IsConcludedByTimeout)
                {
                    this.Conclude(TaskState.Completed);
                }
            }
            else
            {
                // Any other timeout type fails the task. The exception is created unlogged so
                // ConcludeWithLog can decide.
                Exception exception = CreateExceptionNoLog(info);
                if (ConcludeWithLog(exception))
                {
                    log.privateLog.Error(exception);
                }
                Conclude(exception);
            }
        }

        /// <summary>
        /// The default behavior is that the conclusion of this task leads to a log entry.
        /// This method makes it possible to change to no log. This is useful when successful 
        /// conclusion may sometimes end with an exception.
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        protected virtual bool ConcludeWithLog(Exception exception)
        {
            return true;
        }

        /// <summary>
        /// Create exception from a confirm.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected Exception CreateException(ReqConfirmParams parameters)
        {
            // A failed send with no inner exception becomes a generic send error.
            if (parameters.Exception == null)
            {
                return new CommunicationException(CommunicationProblem.SendError, parameters.AddressInfo, parameters.SI);
            }

            // Only network layer Confirm failures are inspected for timeout results. Any other
            // inner exception is wrapped as a send error.
            var networkLayerException = parameters.Exception as Iso15765NetworkLayerException;
            if (networkLayerException != null && networkLayerException.Primitive == Iso15765NetworkLayerPrimitive.Confirm)
            {
                // TimeoutA and TimeoutBs map to SendTimeout. Every other network layer result maps
                // to SendError.
                if (networkLayerException.Result == NetworkLayerResult.TimeoutA || networkLayerException.Result == NetworkLayerResult.TimeoutBs)
                {
                    return new CommunicationException(CommunicationProblem.SendTimeout, networkLayerException);
                }
                else
                {
                    return new CommunicationException(CommunicationProblem.SendError, networkLayerException);
                }
            }
            else
            {
                return new CommunicationException(CommunicationProblem.SendError, parameters.Exception);
            }
        }

        /// <summary>
        /// Create exception from an indication.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected Exception CreateException(TimeoutInfo info)
        {
            // Unlike CreateExceptionNoLog, this overload logs the exception as it is created and
            // returns what the log call returns.
            return log.privateLog.Error(new CommunicationTimeoutException(info.SDU, info.SI, info.TimeoutType, info.exception));
        }

        /// <summary>
        /// Create exception from an indication without logging. Keeping this method separated from CreateException
        /// because there are cases when a 'retry' shall be performed by the caller, before logging the failure (as in FirmwareEcuTestTask).
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected Exception CreateExceptionNoLog(TimeoutInfo info)
        {
            return new CommunicationTimeoutException(info.SDU, info.SI, info.TimeoutType, info.exception);
        }

        internal IDiagnosticServices? AppLayer
        {
            get
            {
                // Null only when no provider was given. The constructors always set one, so in
                // practice this forwards to the provider's application layer.
                return provider?.ApplicationLayer;
            }
        }

        internal IServiceBase? Service
        {
            get
            {
                // Looks up the service by this task's SI each time it is read.
                return AppLayer?[(ServiceIdentifier)si];
            }
        }
        #endregion

        /// <summary>
        /// This method shall always be called on execution start.
        /// </summary>
        protected void InitExecution()
        {
            // Only the first Execute starts progress tracking and the measurement start. Retries
            // keep the original start time.
            if (this.isFirstExecute)
            {
                InitFirstExecution();
                this.isFirstExecute = false;
            }

            // Busy is set before any request goes out, so the handlers accept events for this
            // attempt.
            this.Set(TaskState.Busy);
            // Each attempt must see its own send confirmation before responses are accepted.
            this.isRequestConfirmed = false;
        }

        void InitFirstExecution()
        {
            this.ProgressTracker?.Start();
            // Start statistics are captured once, together with the start time point.
            this.startIso15765Statistics = GetCurrentStatistics();
            Clock(measurement.Start);
        }

        private IIso15765ChannelStatistics? GetCurrentStatistics()
        {
            // Possibility to be executed in build without statistics functionality.
            if (this.AppLayer is not IIso15765Statisticable statistics)
            {
                return null;
            }

            // Physical tasks read the per-address statistics for their TA. Functional tasks share
            // the functional channel statistics.
            if (taType == TAType.Physical)
            {
                return statistics.Statistics.PhysicalStatistics[this.ta];
            }
            else
            {
                return statistics.Statistics.FunctionalStatistics;
            }
        }

        #region (Test)
        private void RegisterHandlersOnService()
        {
            log.privateLog.Trace($"RegisterHandlers [{this}]");
            // We are interested in these from all services that we call methods on.
            var service = Service!;
            // Removing before adding keeps one subscription even when this runs on every Execute.
            // Delegates built from the same instance method compare equal, so the removal matches.
            service.ReqConfirm -= new ReqConfirmDelegate(this.ReqConfirm);
            service.ReqConfirm += new ReqConfirmDelegate(this.ReqConfirm);
            service.Confirm -= new ConfirmDelegate(this.Confirm);
            service.Confirm += new ConfirmDelegate(this.Confirm);

            // Not all services has time events, so cast to interface.
            if (service is ITimingEvent appLayerEvent)
            {
                // The same remove-then-add pattern applies to timeout events, for services that
                // provide them.
                appLayerEvent.OnTimeout -= new TimeoutEvent(this.AppLayerEvent);
                appLayerEvent.OnTimeout += new TimeoutEvent(this.AppLayerEvent);
            }
        }

        private void UnRegisterHandlersOnService()
        {
            log.privateLog.Trace($"UnRegisterHandlers [{this}]");
            // Service is looked up again by SI, so this removes the delegates added on the same
            // service in RegisterHandlersOnService.
            var service = Service!;
            service.Confirm -= new ConfirmDelegate(this.Confirm);
            service.ReqConfirm -= new ReqConfirmDelegate(this.ReqConfirm);

            // Not all services has time events, so cast to interface.
            if (service is ITimingEvent appLayerEvent)
            {
                appLayerEvent.OnTimeout -= new TimeoutEvent(this.AppLayerEvent);
            }
        }

        protected void ResetSecurity()
        {
            var connection = Tea2PlusContext.CommunicationBroker.GetConnection(AppLayer);
            var sessionTarget = new SessionTarget(ta, taType);
            // Leaves the extended session for this task's target on its connection.
            Tea2PlusContext.SecurityManager.LeaveExtendedSession(connection, sessionTarget);
        }
        #endregion

        #region Measurement
        public override TimeMonitor? TimeMonitor
        {
            get
            {
                return base.TimeMonitor;
            }

            set
            {
                // Assigning a monitor immediately assigns or looks up this task's time point and
                // measurement indices.
                base.TimeMonitor = value;
                if (this.TimeMonitor != null)
                {
                    InitMonitoring();
                }
            }
        }

        public int MeasurementIndex
        {
            get
            {
                // Returns the success measurement index, which is stored in the Duration field.
                return measurement.Duration;
            }
        }

        void InitMonitoring()
        {
            // Names combine the addressing type, the TA in hex, Confirmed or Unconfirmed, and the
            // SI. Tasks with the same values share these measurement slots.
            string actualConfirmName = $"{this.taType} TA={this.ta:x2} {(this.suppressPositiveResponse ? "Unc" : "C")}onfirmed OK {this.si}";
            string negativeConfirmName = $"{this.taType} TA={this.ta:x2} {(this.suppressPositiveResponse ? "Unc" : "C")}onfirmed NOK {this.si}";
            // If the success measurement already exists, Find fills in its indices. The failure
            // measurement is then looked up by name as well.
            if (TimeMonitor!.Find(actualConfirmName, ref measurement.Duration, ref measurement.Start, ref measurement.End))
            {
                TimeMonitor.Find(negativeConfirmName, ref measurementFailedIndex, ref measurement.Start, ref measurement.End);
            }
            else
            {
                // Otherwise two points and two measurements are appended. For example, with 4
                // points and 2 measurements the result is Start=4, End=5, Duration=2, failed=3,
                // and then Extend(2, 2).
                int noOfPoints = TimeMonitor.NoOfPoints;
                int pointOffset = 0;
                measurement.Start = noOfPoints + pointOffset++;
                measurement.End = noOfPoints + pointOffset++;

                int noOfMeasurements = TimeMonitor.NoOfMeasurements;
                int measurementOffset = 0;
                measurement.Duration = noOfMeasurements + measurementOffset++;
                measurementFailedIndex = noOfMeasurements + measurementOffset++;

                TimeMonitor.Extend(pointOffset, measurementOffset);

                TimeMonitor.SetName(measurement.Duration, actualConfirmName, measurement.Start, measurement.End);
                TimeMonitor.SetName(measurementFailedIndex, negativeConfirmName, measurement.Start, measurement.End);
            }
        }
        #endregion

        #region Current Bus Speed

        internal uint CurrentBusSpeed
        {
            get { return GetCurrentBusSpeed(AppLayer!); }
        }

        internal BaudrateIdentifier CurrentBusSpeedIdentifier
        {
            get { return GetCurrentBusSpeedIdentifier(AppLayer!); }
        }

        internal static uint GetCurrentBusSpeed(IDiagnosticServices appLayer)
        {
            // Reads the configured adapter bus speed of the connection that owns this application
            // layer.
            return Tea2PlusContext.CommunicationBroker.GetConnection(appLayer).Settings.AdapterSettings.BusSpeed;
        }

        internal static BaudrateIdentifier GetCurrentBusSpeedIdentifier(IDiagnosticServices appLayer)
        {
            return Translate(GetCurrentBusSpeed(appLayer!));
        }
        #endregion

        internal static BaudrateIdentifier Translate(uint busSpeed)
        {
            // Only four exact speeds are recognised. For example, 500000 maps to CAN500000.
            if (busSpeed == 125000U)
            {
                return BaudrateIdentifier.CAN125000;
            }

            if (busSpeed == 250000U)
            {
                return BaudrateIdentifier.CAN250000;
            }

            if (busSpeed == 500000U)
            {
                return BaudrateIdentifier.CAN500000;
            }

            if (busSpeed == 1000000U)
            {
                return BaudrateIdentifier.CAN1000000;
            }

            // Any other speed, for example 800000, throws a plain Exception.
            throw new Exception("Invalid bus speed");
        }

        #region Handler Busy / Busy Repeat Request

        /// <summary>
        /// 
        /// The majority of ServiceTask implementations calls RegisterHandlersOnService in ExecuteRequest.
        /// This code, which was put for test purposes in the ExecuteRequest of downloaded ServiceTask implementations
        /// is now put in the base class.
        /// 
        /// </summary>
        protected void BeforeSendingRequest()
        {
            // Derived ExecuteRequest must call this before sending the request, so that confirms
            // and timeouts are received. Execute asserts on the flag afterwards.
            RegisterHandlersOnService();
            isBeforeSendingRequestCalled = true;
        }

        public sealed override void Execute()
        {
            // The task is set Busy before recovery or sending, so the events those steps trigger
            // are accepted.
            InitExecution();

            // A recovery step replaces the request for this Execute.
            if (PerformRecovery()) { return; }

            try
            {
                IncrementRequestCount();

                // The flag is cleared right before ExecuteRequest, so the assertion checks only
                // this attempt.
                isBeforeSendingRequestCalled = false;

                ExecuteRequest();

                // Fires when a derived task returns without calling BeforeSendingRequest.
                Check.Assert(log, isBeforeSendingRequestCalled, "Unexpectedly not registered for application layer events. A task derived from ServiceTask must pass method BeforeSendingRequest when calling <Service>.Request().");

                // A successful send ends any handler-busy streak, so the next refusal starts a
                // fresh 60000 ms window.
                retryManager.Remove(RetryType.HandlerBusy);
                // A reservation taken during an earlier refusal is released once the channel has
                // been used.
                UnReserve();
            }
            catch (CommunicationChannelAccessRefusedException exception)
            {
                // Each refusal records an error and gets the wait interval, 30000 ms by default.
                int retryInterval = retryManager.Error(RetryType.HandlerBusy, exception);
                if (retryManager.IsTimeout())
                {
                    // The default limit is 60000 ms from the first refusal. The timeout exception
                    // is logged and thrown out of Execute instead of ending the task through
                    // Conclude.
                    Exception timeoutException = new CommunicationChannelAccessTimeoutException((uint)RetryManager.timeouts[RetryType.HandlerBusy], exception);
                    throw log.Error(timeoutException);
                }

                log.privateLog.Trace("CommunicationChannelAccessRefusedException: Stay Idle.");
                // The task returns to Idle and waits for another Execute.
                Set(TaskState.Idle);

                // Reserving the channel makes the task a candidate when the channel becomes free.
                // The returned handle is what the wait uses.
                WaitHandle waitHandle = Reserve()!;
                log.privateLog.Trace("Wait for reserved channel to become free.");
                // The wait result is only logged. The task stays Idle whether the handle was
                // signalled or the interval expired.
                bool accessGranted = WaitForAccess(waitHandle, retryInterval);
                log.privateLog.Trace("Result from waiting: {0}", accessGranted);
            }
        }

        /// <summary>
        /// Static hook shared by all tasks. When set, it replaces the timed wait on the reservation
        /// handle.
        /// </summary>
        public static IAwaker? Awaker { get; set; } = null;

        /// <summary>
        /// Awake awaken or wait for awaking.
        /// </summary>
        /// <param name="waitHandle"></param>
        /// <param name="retryInterval"></param>
        /// <returns></returns>
        bool WaitForAccess(WaitHandle waitHandle, int retryInterval)
        {
            // An awaker takes over the waiting and decides the result for this target.
            if (Awaker != null)
            {
                return Awaker.Awake(taType, ta, waitHandle);
            }

            // Waits at most retryInterval ms. The result is true if the handle was signalled
            // first.
            return waitHandle.WaitOne(retryInterval, false);
        }

        void IncrementRequestCount()
        {
            ++executeRequestCount;
        }

        /// <summary>
        /// This method first sets a stop event. Then it removes retry.
        /// </summary>
        public void StopRetrying()
        {
            // The stop event is signalled before the retry state is cleared, so a
            // busy-repeat-request sleep already in progress ends with the busy exception.
            stopEvent.Set();
            retryManager.StopRetrying();
        }

        private WaitHandle? Reserve()
        {
            if (AppLayer is IReservable reservable)
            {
                // The flag is set before calling Reserve, so UnReserve will try to release even if
                // Reserve throws.
                isReserved = true;
                // Reserves with this task's priority and ReservationDurationMs. The context it
                // returns is needed by UnReserve.
                return reservable.Reserve(taType, ta, Priority, ReservationDurationMs, out context);
            }

            return null;
        }

        private void UnReserve()
        {
            // Calling this more than once is harmless. Only the first call after Reserve does
            // anything.
            if (!isReserved)
            {
                return;
            }

            if (AppLayer is IReservable reservable)
            {
                reservable.UnReserve(taType, ta, context);
            }

            // The flag is cleared even if the application layer no longer supports reservation.
            isReserved = false;
        }

        /// <summary>
        /// These four static properties read and write the shared RetryManager tables. A change
        /// affects every task and the next timeout or interval check.
        /// </summary>
        public static int HandlerBusyTimeoutMs
        {
            get => RetryManager.timeouts[RetryType.HandlerBusy];
            set => RetryManager.timeouts[RetryType.HandlerBusy] = value;
        }

        public static int BusyRepeatRequestTimeoutMs
        {
            get => RetryManager.timeouts[RetryType.BusyRepeatRequest];
            set => RetryManager.timeouts[RetryType.BusyRepeatRequest] = value;
        }

        public static int HandlerBusyRetryIntervalMs
        {
            get => RetryManager.retryIntervals[RetryType.HandlerBusy];
            set => RetryManager.retryIntervals[RetryType.HandlerBusy] = value;
        }

        public static int BusyRepeatRequestRetryIntervalMs
        {
            get => RetryManager.retryIntervals[RetryType.BusyRepeatRequest];
            set => RetryManager.retryIntervals[RetryType.BusyRepeatRequest] = value;
        }

        /// <summary>
        /// Implemented by callers that want to control waiting for channel access. It returns
        /// whether access was granted.
        /// </summary>
        public interface IAwaker
        {
            bool Awake(TAType taType, ushort ta, WaitHandle handle);
        }
        #endregion

        protected ushort sa
        {
            get
            {
                // The source address always comes from the provider, so it follows any change to
                // the tester address there.
                return provider.TesterAddress;
            }
        }

        #region Log
        /// <summary>
        /// One static log is shared by all ServiceTask instances. Its privateLog is used for trace
        /// output.
        /// </summary>
        static readonly BothLogs log = new(new DoubleLog(typeof(ServiceTask)));
        #endregion

        /// <summary>
        /// Provides an action that is called when RequestDownload/TransferData* enters security.
        /// </summary>
        public Action? SecurityEnter{ get; set; }

        /// <summary>
        /// Provides an action that is called when RequestDownload/TransferData* leaves security.
        /// </summary>
        public Action? SecurityLeave { get; set; }
    }
}
