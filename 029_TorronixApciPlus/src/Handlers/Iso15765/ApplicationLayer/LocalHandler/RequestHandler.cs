/*
 * Runs one request over a network layer and turns the layer's confirm, first-frame and indication
 * callbacks, plus five timers, into an outcome for the receiver: forwarded confirms and responses,
 * then usually a Timeout call whose type says how the exchange ended. A caller reserves the FIFO
 * gate or the functional semaphore, calls StartRequest, and then waits on WaitForIdle or
 * HandlerIdle. Callers, timer callbacks and network events all take syncObject, which is the
 * provider's lock when a provider is given, so they serialize with each other. A request with
 * detection mode set switches every callback to a resend-until-answered variant driven by P2 and
 * the repeat timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Torronix.ApciPlus.Communication.Iso14229;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.Common;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    /// <summary>
    /// Serves as the IReceiver the network layer calls when built with ICommunicationServices. Each
    /// callback is filtered against the current request and timer state before anything is passed
    /// on to the outer receiver.
    /// </summary>
    internal abstract class RequestHandler : IReceiver, IDisposable
    {
        /// <summary>
        /// Nodes that answered the current send, keyed by (ai.SA, ai.AE) when the extension is used
        /// and by (ai.SA, null) otherwise. It is cleared before each send made through SendRequest,
        /// and it is consulted to drop a second answer from the same node to a functional request.
        /// </summary>
        private readonly List<Tuple<ushort, ushort?>> _respondedNodes = new List<Tuple<ushort, ushort?>>();


        /// <summary>
        /// Counts the resends made by RepeatRequestNormalTimeout. Clone returns a copy so that a
        /// reader keeps a fixed value while the handler goes on incrementing.
        /// </summary>
        internal class ChannelStatistics : IIso15765ChannelStatistics
        {


            internal ChannelStatistics()
            {

                NumberOfResends = 0;
            }


            internal ChannelStatistics(ChannelStatistics other)
            {
                NumberOfResends = other.NumberOfResends;
            }

            #region Implementation of IIso15765ChannelStatistics

            IIso15765ChannelStatistics IIso15765ChannelStatistics.Clone()
            {
                return Clone();
            }
            #endregion

            public ChannelStatistics Clone()
            {
                return new ChannelStatistics(this);
            }

            public long NumberOfResends
            {
                get; private set;
            }

            public void IncrementNumberOfResends()
            {             
                NumberOfResends++;
            }
        }

        /// <summary>
        /// Stored only for the log line written when a normal-mode repeat fires; it does not change
        /// how the resend is made.
        /// </summary>
        private enum RepeatReason
        {
            None,
            ConfirmFailure,
            P2Timeout,
            IndicationFailure
        }

        /// <summary>
        /// Optional hooks from the owner, and either may be null. The first runs before each send
        /// made through SendRequest, with the caller's link control type, or null on normal-mode
        /// repeats. The second runs at the start of every confirm callback.
        /// </summary>
        private Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation;
        private Action confirmTransitionBaudrateIfNeeded;
        /// <summary>
        /// Fallback lock, used as syncObject only when no network layer provider is set.
        /// </summary>
        private Lock adk = new Lock();
        /// <summary>
        /// Raised by ReportHandlerIdle just before isIdle is set. The callers in this class hold
        /// syncObject at that point, so a subscriber runs inside the lock.
        /// </summary>
        public event Action<RequestHandler> HandlerIdle;
        /// <summary>
        /// Last error from the length or negative-response checks on an indication. BeginRequest
        /// clears it, and so does a passing length check. GetError and ConcludeDetectionTimeout
        /// report it in place of a network layer read error.
        /// </summary>
        internal Exception indicationLengthException;
        private bool isStarted;
        /// <summary>
        /// Response window opened by a positive confirm, with an interval of P2Client or
        /// P2ClientExt. In detection mode it instead spans the whole detection attempt, starting at
        /// the first send.
        /// </summary>
        internal TimingTimer P2Timer;
        /// <summary>
        /// Opened after a confirmed functional or suppress-positive request so that later answers
        /// still have time to arrive. Its expiry also releases the functional reservation.
        /// </summary>
        internal TimingTimer P3Timer;
        /// <summary>
        /// Armed before each send with GetRequestToConfirmTimeout and stopped by the matching
        /// confirm. Its expiry reports a missed confirm in normal mode and forces a resend in
        /// detection mode.
        /// </summary>
        internal TimingTimer NetworkLayerConfirmTimer;
        /// <summary>
        /// Runs between a physical first frame and the complete indication, for 10000 ms plus the
        /// announced length.
        /// </summary>
        internal TimingTimer NetworkLayerIndicationTimer;
        /// <summary>
        /// Delays a resend: after a normal-mode failure it waits 0 ms, the P3 time or the longest
        /// open window; in detection mode it waits the detection repeat period.
        /// </summary>
        internal TimingTimer RepeatRequestTimer;
        /// <summary>
        /// ai.SA values that answered with NRC 0x78 and have not yet sent a final answer. While the
        /// list is non-empty, GetP2Timeout yields P2ClientExt and an expiry ends as
        /// NoResponseAfterRetries.
        /// </summary>
        internal List<ushort> EnhancedTimeoutPendingNodes = new List<ushort>();
        /// <summary>
        /// ai.SA values whose first frame arrived but whose complete indication has not. The next
        /// indication from that node removes its entry. An expiry with entries left reports
        /// ErrorNetworkLayerMissedIndicationAfterFF.
        /// </summary>
        internal List<ushort> FirstFrameReceivedPendingNodes = new List<ushort>();
        /// <summary>
        /// Set by an accepted response and cleared before each send. For a physical request that
        /// wants a positive answer, HandleFinalTimer returns without reporting anything once this
        /// is true.
        /// </summary>
        private bool isOneResponseReceived = false;
        /// <summary>
        /// Starts signaled. BeginRequest resets it and ReportHandlerIdle sets it, so WaitForIdle
        /// blocks only while an exchange is in flight.
        /// </summary>
        private readonly ManualResetEvent isIdle = new ManualResetEvent(true);
        /// <summary>
        /// Each public constructor sets one of these two fields. Sending, read-error lookup and
        /// bus-off reconnect branch on which one is non-null, and Dispose nulls both.
        /// </summary>
        private ICommunicationServices networkLayer;
        private INetworkLayerProvider networkLayerProvider;

        protected BothLogs log { get; private set; }

        /// <summary>
        /// Busy means at least one of the five timers is active. There is no separate busy flag, so
        /// stopping every timer makes the handler available again.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                using (syncObject.EnterScope())
                {
                    return !AreAllTimersStopped();
                }
            }
        }

        public bool IsStarted
        {
            get
            {
                using (syncObject.EnterScope())
                {
                    return isStarted;
                }
            }
        }

        internal IReceiver Receiver
        {
            get
            {
                using (syncObject.EnterScope())
                {
                    return receiver;
                }
            }
            set
            {
                using (syncObject.EnterScope())
                {
                    receiver = value;
                }
            }
        }

        /// <summary>
        /// Returns false if the exchange is still running after timeoutMs, and true at once when no
        /// request has begun since the last idle report.
        /// </summary>
        public bool WaitForIdle(int timeoutMs)
        {
            return isIdle.WaitOne(timeoutMs, false);
        }

        /// <summary>
        /// Takes the functional semaphore and hands it straight back, so the call only waits until
        /// nobody holds it and reserves nothing. Any exception is reported as false.
        /// </summary>
        public bool WaitForFunctionalUnblocked(int timeoutMs)
        {
            try
            {
                var success = FunctionalSynchronization.WaitOne(timeoutMs);
                if (success)
                {
                    FunctionalSynchronization.Release();
                }

                return success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool StartRequest()
        {
            return StartRequest(null);
        }

        /// <summary>
        /// Marks the handler started, validates the request and resets per-request state in
        /// BeginRequest, then sends. The result is SendRequest's: false means a timer was still
        /// running, nothing was sent and the request ticket was not released.
        /// </summary>
        public bool StartRequest(LinkControlType? linkControlType)
        {
            using (syncObject.EnterScope())
            {
                isStarted = true;
                BeginRequest();
                return SendRequest(linkControlType);
            }
        }

        /// <summary>
        /// Ends the current exchange silently: the pending lists are cleared and every timer stops,
        /// with no receiver callback and no HandlerIdle event.
        /// </summary>
        public virtual void ResetRequest()
        {
            using (syncObject.EnterScope())
            {
                isStarted = true;
                ClearPendingLists();
                StopAllTimers();
            }
        }

        /// <summary>
        /// Overriden in LogicalHandler. Not Async methods!
        /// </summary>
        public virtual void ResetAndReleaseBlocks()
        {
            // Stops the exchange first and only then frees the FIFO ticket and the functional
            // semaphore, so the next waiting handler does not start while this one still has
            // timers running.
            ResetRequest();
            ReleaseRequestSynchronization();
            ReleaseFunctionalSynchronization();
        }



        internal void ConcludeByFiringP2Timer()
        {
            // Triggers the P2 expiry handling through Fire instead of waiting for the interval.
            // The null-conditional makes it a no-op once Dispose has nulled the timers.
            P2Timer?.Fire();
        }

        /// <summary>
        /// Reserve functional request.
        /// </summary>
        /// <returns>True if reserved or waited.</returns>
        public bool BlockNewFunctionalRequests()
        {
            return BlockNewFunctionalRequests(BlockNewRequestsTimeoutMs);
        }

        /// <summary>
        /// Waits up to timeoutMs for the functional semaphore. On success it records ownership in
        /// IHaveTheFunctionalSynchronisation, so that ReleaseFunctionalSynchronization later
        /// releases the semaphore once. An exception is logged as fatal and returned as false.
        /// </summary>
        public bool BlockNewFunctionalRequests(int timeoutMs)
        {
            try
            {
                var reserved = FunctionalSynchronization.WaitOne(timeoutMs);
                if (reserved)
                {
                    IHaveTheFunctionalSynchronisation = true;
                }
                return reserved;
            }
            catch (Exception e)
            {
                log.Fatal(e);
                return false;
            }
        }

        /// <summary>
        /// Reserve any request. Will resend last functional first if application allows it.
        /// </summary>
        public bool BlockNewRequests()
        {
            return BlockNewRequests(BlockNewRequestsTimeoutMs);
        }

        public bool BlockNewRequests(int timeoutMs)
        {
            try
            {
                // A timeout of 0 uses TryEnter, so the call never waits; any other value waits
                // through Enter. The ticket stays in requestTicket until SendRequest,
                // ResetAndReleaseBlocks or Dispose releases it, and that release lets the next
                // queued handler in.
                var ticket = timeoutMs == 0 ? RequestSynchronization.TryEnter() : RequestSynchronization.Enter(timeoutMs);
                if (ticket != null)
                {
                    requestTicket = ticket;
                }

                return ticket != null;
            }
            catch (Exception e)
            {
                log.Fatal(e);
                return false;
            }
        }


        internal string Name => name;

        /// <summary>
        /// Releases both reservations before taking syncObject. The rest runs once: IsDisposed
        /// becomes true when DisposeTimers nulls P2Timer. A second call still runs the two
        /// releases, which do nothing by then because the ownership flag and requestTicket are
        /// already cleared.
        /// </summary>
        public void Dispose()
        {
            ReleaseFunctionalSynchronization();
            ReleaseRequestSynchronization();
            using (syncObject.EnterScope())
            {
                if (IsDisposed)
                {
                    return;
                }

                ResetRequest();

                UnsubscribeNetworkLayerEvents();
                DisposeTimers();
                // Only the handler's own semaphore is closed; a semaphore that comes from the
                // provider is left open.
                functionalSynchronization.Close();
                networkLayer = null;
                networkLayerProvider = null;
            }
        }

        public ChannelStatistics Statistics
        {
            get; private set;
        }
        /// <summary>
        /// Added to the P3 timeout to give BlockNewRequestsTimeoutMs.
        /// </summary>
        private const int BlockNewRequestsTimeoutMarginMs = 2000;
        /// <summary>
        /// Base wait from a first frame to its complete indication; GetFFToIndicationTimeout adds
        /// the message length, taken as milliseconds.
        /// </summary>
        private const int FFIndicationToIndicationTimeout = 10000;
        /// <summary>
        /// Base confirm wait; GetRequestToConfirmTimeout adds time for each consecutive frame after
        /// the first.
        /// </summary>
        private const int RequestToConfirmBaseTimeout = 10000;



        internal RequestHandler(BothLogs log, MessageRequest request, IReceiver receiver, INetworkLayerProvider networkLayerProvider, Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation, Action confirmTransitionBaudrateIfNeeded)
        {
            // Assigned before ConstructorInit because CreateTimers reads syncObject, which must
            // already resolve to the provider's lock. This path subscribes to no network layer
            // events.
            this.networkLayerProvider = networkLayerProvider;

            ConstructorInit(log, request, receiver, checkForTransitionBaudrateAndConfirmation, confirmTransitionBaudrateIfNeeded);
        }

        internal RequestHandler(BothLogs log, MessageRequest request, IReceiver receiver, ICommunicationServices networkLayer, Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation, Action confirmTransitionBaudrateIfNeeded)
        {
            this.networkLayer = networkLayer;

            ConstructorInit(log, request, receiver, checkForTransitionBaudrateAndConfirmation, confirmTransitionBaudrateIfNeeded);
            // Subscribed after ConstructorInit so that an event never finds the timers or the
            // request unset.
            SubscribeNetworkLayerEvents(networkLayer);
        }

        private RequestHandler(BothLogs log, MessageRequest request, IReceiver receiver, Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation, Action confirmTransitionBaudrateIfNeeded)
        {
            ConstructorInit(log, request, receiver, checkForTransitionBaudrateAndConfirmation, confirmTransitionBaudrateIfNeeded);
        }

        /// <summary>
        /// Creates the timers before SetRequest runs. SetRequest reads request.Timing, so a null
        /// request throws here.
        /// </summary>
        private void ConstructorInit(BothLogs log, MessageRequest request, IReceiver receiver, Action<LinkControlType?> checkForTransitionBaudrateAndConfirmation, Action confirmTransitionBaudrateIfNeeded)
        {
            using (log.privateLog.Constructor())
            {
                this.log = log;
                this.checkForTransitionBaudrateAndConfirmation = checkForTransitionBaudrateAndConfirmation;
                this.confirmTransitionBaudrateIfNeeded = confirmTransitionBaudrateIfNeeded;
                Statistics = new ChannelStatistics();
                CreateTimers();
                SetRequest(request, receiver);
            }
        }

        /// <summary>
        /// Points the handler at a new request. It clears the started and confirmed-to-receiver
        /// flags and resets StartTime to its default, so IsNrc78Timeout restarts its clock at the
        /// next NRC 0x78. It also fixes detection mode for this request. Timers and pending lists
        /// are not touched.
        /// </summary>
        public void SetRequest(MessageRequest request, IReceiver receiver)
        {
            using (syncObject.EnterScope())
            {
                this.isStarted = false;
                this.isConfirmedToReceiver = false;
                this.request = request;
                this.receiver = receiver;
                this.StartTime = new DateTime();
                this.detectionModeOn = request.Timing.DetectionMode != null;
                if (detectionModeOn)
                {
                    // Read only in detection mode, so the field keeps its old value when detection
                    // mode is off.
                    breakOnTimeoutAOrError = request.Timing.DetectionMode.BreakOnTimeoutAOrError;
                }
            }
        }

        public override string ToString()
        {
            // Available means started with no timer active.
            return $"Handler {request.AI}, Available: {IsStarted && !IsBusy}";
        }

        /// <summary>
        /// Handlers that share a provider share its lock, so their timers and callbacks serialize
        /// against each other. Without a provider, each handler uses its own lock.
        /// </summary>
        private Lock syncObject => networkLayerProvider?.syncObject ?? adk;



        /// <summary>
        /// Normal-mode resends allowed after the first send. With Retries = 2, repeatCount goes 0 →
        /// 1 → 2 over two failures, the third failure finds 2 &lt; 2 false, and the request has
        /// gone out three times.
        /// </summary>
        private int MaxNumberOfRepeats => request.Timing.Retries;

        /// <summary>
        /// For example, a functional request with P3CanFunctional = 5000 waits up to 7000 ms to
        /// reserve.
        /// </summary>
        internal int BlockNewRequestsTimeoutMs => BlockNewRequestsTimeoutMarginMs + GetP3Timeout();

        private MessageRequest request;
        private IReceiver receiver;

        /// <summary>
        /// Only one is allowed for functional requests to any node at any time ( on one network ).   
        /// Can wait for 0x28 response before sendind another functional request.
        /// Will be locked first. So a functional request can be reserved without being used. This gives
        /// support for startup tool which want to wait for 0x28 after a functional request.
        /// </summary>
        internal LoggingSemaphore FunctionalSynchronization => networkLayerProvider?.FunctionalSynchronization ?? functionalSynchronization;

        /// <summary>
        /// RequestHandler queing up in time ticket order. Fair queueing. First in, first served.
        /// </summary>
        internal FifoGate RequestSynchronization => networkLayerProvider?.RequestSynchronization ?? requestSynchronization;

        private RepeatReason repeatReason;
        /// <summary>
        /// Resends made so far in normal mode. BeginRequest zeroes it, and it is incremented just
        /// before each resend.
        /// </summary>
        private int repeatCount;
        protected string name;

        internal DateTime StartTime;
        private bool detectionModeOn;
        private bool isConfirmedToReceiver;
        /// <summary>
        /// Latest confirm seen in detection mode. ConcludeDetectionTimeout uses it to choose the
        /// final report, and a TimeoutA stored here makes IndicationDetection ignore responses.
        /// </summary>
        private MessageConfirm LastConfirmInDetectionMode;
        /// <summary>
        /// Set when P2 expires in detection mode while a send is still unconfirmed. The next
        /// confirm or confirm timeout then concludes the attempt.
        /// </summary>
        private bool waitForDetectionConfirm;
        private bool breakOnTimeoutAOrError;
        private FifoTicket requestTicket;
        /// <summary>
        /// True only between a successful BlockNewFunctionalRequests and the matching release, so a
        /// semaphore this handler does not hold is never released.
        /// </summary>
        protected bool IHaveTheFunctionalSynchronisation;
        /// <summary>
        /// Single-slot semaphore used when no provider supplies a shared one.
        /// </summary>
        private LoggingSemaphore functionalSynchronization = new LoggingSemaphore(new SemaphoreSlim(1, 1), "RequestHandler Local FunctionalSynchronization");
        private readonly FifoGate requestSynchronization = new FifoGate();

        internal bool IsDetectionModeOn => detectionModeOn;

        /// <summary>
        /// Asserts that the request is non-empty. When positive answers are suppressed it must also
        /// be at least two bytes, because SendRequest sets a bit in byte 1. It then zeroes the
        /// repeat state and clears the previous length error before marking the handler busy.
        /// </summary>
        private void BeginRequest()
        {

            Checking.Check.NotNull.Assert(log, request, "Request is null.");
            Checking.Check.Assert(log, request.Length != 0, "Request length is 0.");
            if (request.SuppressPositiveAnswer)
            {
                Checking.Check.Assert(log, request.Length > 1, "SuppressPositiveAnswer set but request too short.");
            }

            log.privateLog.Trace("Request BUSY.");
            repeatCount = 0;
            repeatReason = RepeatReason.None;
            indicationLengthException = null;
            isIdle.Reset();
        }

        private void ConcludeRequest()
        {
            ClearPendingLists();
        }

        private void ReportHandlerIdle()
        {
            log.privateLog.Trace("Request IDLE.");
            HandlerIdle?.Invoke(this);
            isIdle.Set();
        }

        private void ClearPendingLists()
        {
            EnhancedTimeoutPendingNodes.Clear();
            FirstFrameReceivedPendingNodes.Clear();
        }

        /// <summary>
        /// Stopping all five timers is what makes IsBusy false and lets SendRequest run again.
        /// </summary>
        private void StopAllTimers()
        {
            P2Timer.Stop();
            P3Timer.Stop();
            NetworkLayerConfirmTimer.Stop();
            NetworkLayerIndicationTimer.Stop();
            RepeatRequestTimer.Stop();
        }

        /// <summary>
        /// Clears per-send response tracking, then arms the timers. SendRequest only gets here with
        /// every timer stopped, so in detection mode the P2 check passes and P2 starts once per
        /// attempt; detection resends bypass this method. In normal mode only the confirm timer
        /// starts here, and P2 and P3 wait for the confirm.
        /// </summary>
        private void PrepareForSendRequest(uint messageLength)
        {
            isOneResponseReceived = false;
            _respondedNodes.Clear();

            if (detectionModeOn)
            {
                if (!P2Timer.IsActive)
                {
                    P2Timer.Interval = request.Timing.P2Client;
                    RepeatRequestTimer.Interval = request.Timing.DetectionMode.RepeatRequestPeriod;
                    P2Timer.Start();
                    NetworkLayerConfirmTimer.Interval = GetRequestToConfirmTimeout(messageLength);
                    NetworkLayerConfirmTimer.Start();
                }
            }
            else
            {
                NetworkLayerConfirmTimer.Interval = GetRequestToConfirmTimeout(messageLength);
                NetworkLayerConfirmTimer.Start();
            }
        }

        /// <summary>
        /// Also starts timers.
        /// </summary>
        /// <returns>True if sent. False on failure.</returns>
        private bool SendRequest(LinkControlType? linkControlType)
        {
            using (syncObject.EnterScope())
            {
                if (!AreAllTimersStopped())
                {
                    return false;
                }

                checkForTransitionBaudrateAndConfirmation?.Invoke(linkControlType);

                PrepareForSendRequest(request.Length);

                if (request.SuppressPositiveAnswer)
                {
                    // Sets the top bit of byte 1 in the request buffer itself. OR-ing is
                    // idempotent, so a repeat that passes through here again leaves the byte
                    // unchanged.
                    request.MessageData[1] |= 0x80;
                }

                using (syncObject.EnterScope())
                {
                    SendNetworkLayerRequest();
                }
                ReleaseRequestSynchronization();
                return true;
            }
        }

        /// <summary>
        /// Passes the buffer and request.Length to whichever of networkLayer and
        /// networkLayerProvider is set.
        /// </summary>
        private void SendNetworkLayerRequest()
        {
            if (networkLayer != null)
                networkLayer.USData.Request(request.MessageType, request.AI, request.MessageData, request.Length);
            else
            {
                networkLayerProvider.SendRequest(request.MessageType, request.AI, request.MessageData, request.Length);
            }
        }

        /// <summary>
        /// Each timer gets its expiry callback and syncObject. The callbacks below take syncObject
        /// before touching handler state; P3 and the normal confirm timeout release the functional
        /// semaphore before doing so.
        /// </summary>
        private void CreateTimers()
        {
            P2Timer = new TimingTimer(P2Timeout, "P2", syncObject);
            P3Timer = new TimingTimer(P3Timeout, "P3", syncObject);
            NetworkLayerConfirmTimer = new TimingTimer(NetworkLayerConfirmTimeout, "Network Layer Confirm", syncObject);
            NetworkLayerIndicationTimer = new TimingTimer(NetworkLayerIndicationTimeout, "Network Layer Indication", syncObject);
            RepeatRequestTimer = new TimingTimer(RepeatRequestTimeout, "Resend Request", syncObject);
        }

        private void SubscribeNetworkLayerEvents(ICommunicationServices networkLayer)
        {
            Checking.Check.NotNull.Require(log, networkLayer, nameof(networkLayer));
            RegisterNetworkLayerEvents();
        }

        private void UnsubscribeNetworkLayerEvents()
        {
            if (networkLayer != null)
                UnregisterNetworkLayerEvents();
        }

        /// <summary>
        /// The P2 timer reference doubles as the disposed flag; DisposeTimers nulls it, and the
        /// callbacks test it before using any timer.
        /// </summary>
        private bool IsDisposed => P2Timer == null;

        private void DisposeTimers()
        {
            if (P2Timer != null)
            {
                P2Timer.Dispose(); // This will block until timeout thread has finished invoking Timeout. Indication/Confirm (which we subscribe to) includes calls to Start/Stop which grabs the lock. So we must do this outside the lock to avoid deadlock.
                P2Timer = null;
                P3Timer.Dispose();
                P3Timer = null;
                NetworkLayerConfirmTimer.Dispose();
                NetworkLayerConfirmTimer = null;
                NetworkLayerIndicationTimer.Dispose();
                NetworkLayerIndicationTimer = null;
                RepeatRequestTimer.Dispose();
                RepeatRequestTimer = null;
            }
        }

        private void RegisterNetworkLayerEvents()
        {
            networkLayer.USData.Confirm += Confirm;
            networkLayer.USData.Indication += Indication;
            networkLayer.USDataFF.Indication += IndicationFF;
        }

        private void UnregisterNetworkLayerEvents()
        {
            networkLayer.USData.Confirm -= Confirm;
            networkLayer.USData.Indication -= Indication;
            networkLayer.USDataFF.Indication -= IndicationFF;
        }

        public virtual void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            if (detectionModeOn)
            {
                IndicationDetection(messageType, ai, messageData, length, result, timestamp);
                return;
            }
            IndicationNormal(messageType, ai, messageData, length, result, timestamp);
        }

        /// <summary>
        /// Drops the message when disposed, when no response window (P2, P3 or the indication
        /// timer) is open, when the addressing does not match, or when a functional request already
        /// has an answer from that node. A network failure goes to the retry path, and NRC 0x78
        /// extends P2. A positive or other negative response is accepted and forwarded; anything
        /// else is ignored.
        /// </summary>
        public virtual void IndicationNormal(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            using (log.privateLog.Method(nameof(Indication)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (!P2Timer.IsActive && !P3Timer.IsActive && !NetworkLayerIndicationTimer.IsActive)
                    {
                        return;
                    }

                    if (!ConcernsOurRequest(ai))
                    {
                        return;
                    }

                    if (IsFunctionalAndResponseAlreadyReceived(ai))
                        return;

                    if (result != Result.Ok)
                    {
                        HandleNetworkLayerIndicationFailure(messageType, ai, messageData, length, result, timestamp);
                        return;
                    }

                    // A bad length leaves its error in indicationLengthException, and a later
                    // GetError reports that error instead of a read error.
                    if (!IsIndicationLengthValid(messageData, length))
                    {
                        return;
                    }

                    // Removing the entry ends the first-frame wait for this node. The flag stops a
                    // functional request from restarting P2 again, because P2 was already
                    // restarted when the first frame arrived.
                    var waitingForLastConsecutiveFrame = FirstFrameReceivedPendingNodes.Remove(ai.SA);

                    if (IsNegativeResponse(messageData, length))
                    {
                        if (IsRequestForEnhancedTimeout(messageData))
                        {
                            // The NRC 0x78 clock starts at the first 0x78 and is not reset by
                            // later ones. Once Nrc78Timeout ms have passed, the exchange ends
                            // instead of P2 being extended again.
                            if (IsNrc78Timeout(ai, out uint timeoutMs))
                            {
                                Nrc78Timeout(ai, messageData[1], timeoutMs);
                                return;
                            }

                            // Marks the node as pending and restarts P2 with P2ClientExt. While
                            // the node stays pending, an expiry reports NoResponseAfterRetries.
                            AddIfNotExsists(ai);
                            P2Timer.Stop();
                            P2Timer.Interval = request.Timing.P2ClientExt;
                            P2Timer.Start();
                            return;
                        }
                        else
                        {
                            // All NRC except 0x78 are handled by the starter
                        }
                    }
                    else if (!IsOkResponse(messageData))
                    {
                        return; // Only OK and NRC 0x78 handled by this class. Rest are handled by upper layer.
                    }

                    isOneResponseReceived = true;
                    EnhancedTimeoutPendingNodes.Remove(ai.SA);

                    // A physical request expects one answer, so all response timers stop. The idle
                    // check below then ends the exchange: the receiver gets the indication but no
                    // Timeout call.
                    if (IsPhysical())
                    {
                        NetworkLayerIndicationTimer.Stop();
                        P2Timer.Stop();
                        P3Timer.Stop();
                    }
                    else if (!waitingForLastConsecutiveFrame)
                    {
                        // A functional request restarts P2 to wait for more nodes, unless positive
                        // answers are suppressed and no node is waiting on 0x78. If no timer is
                        // left running after that, for example because P3 has already expired,
                        // HandleIfFinalTimer reports the end.
                        P2Timer.Stop();

                        if (IsAnyEnhancedTimeoutPendingNodes || !IsSuppressPositiveAnswer())
                        {
                            StartP2();
                        }

                        HandleIfFinalTimer();
                    }

                    RememberRespondedNode(ai);
                    IndicationToReceiver(messageType, ai, messageData, length, result, timestamp);

                    if (!IsBusy)
                    {
                        ReportHandlerIdle();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same key as IsFunctionalAndResponseAlreadyReceived. Tuple compares by value, so
        /// Contains finds an earlier entry and each node is stored once.
        /// </summary>
        private void RememberRespondedNode(AI ai)
        {
            var tuple = ai.IsExtensionUsed
                ? new Tuple<ushort, ushort?>(ai.SA, ai.AE)
                : new Tuple<ushort, ushort?>(ai.SA, null);

            if (!_respondedNodes.Contains(tuple))
                _respondedNodes.Add(tuple);
        }

        /// <summary>
        /// In detection mode the first acceptable response ends the whole attempt. Unlike normal
        /// mode, responses are ignored while the last confirm was TimeoutA, and NRC 0x78 is only
        /// logged. A network failure clears the pending lists without retrying. If the latest
        /// resend is still unconfirmed, the response is discarded and the repeat period doubles.
        /// </summary>
        public virtual void IndicationDetection(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            using (log.privateLog.Method(nameof(Indication)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        log.Trace("Disoposed.");
                        return;
                    }

                    if (!P2Timer.IsActive && !P3Timer.IsActive && !NetworkLayerIndicationTimer.IsActive)
                    {
                        log.Trace("No indication expected.");
                        return;
                    }

                    if (LastConfirmInDetectionMode?.Result == Result.TimeoutA)
                    {
                        log.Trace("Last confirm was a TimeoutA. No indication expected.");
                        return;
                    }

                    if (!ConcernsOurRequest(ai))
                    {
                        log.Trace("Not for us.");
                        return;
                    }

                    if (result != Result.Ok)
                    {
                        HandleNetworkLayerIndicationFailure(messageType, ai, messageData, length, result, timestamp);
                        return;
                    }

                    if (!IsIndicationLengthValid(messageData, length))
                    {
                        log.Trace("Indication length invalid.");
                        return;
                    }

                    var waitingForLastConsecutiveFrame = FirstFrameReceivedPendingNodes.Remove(ai.SA);

                    if (IsNegativeResponse(messageData, length))
                    {
                        if (IsRequestForEnhancedTimeout(messageData))
                        {
                            log.Trace("NRC78");
                            // We log this in detection mode, but don't do anything else.
                            // Wait for the next request.
                            return;
                        }

                        // All NRC except 0x78 are handled by the starter
                    }
                    else if (!IsOkResponse(messageData))
                    {
                        log.Trace("Message not for this handler.");
                        return; // Only OK and NRC 0x78 wanted
                    }

                    if (NetworkLayerConfirmTimer.IsActive)
                    {
                        log.privateLog.Debug($"Unconfirmed request pending. Ignoring indication.");
                        // For example, with a 100 ms repeat period, each response that arrives
                        // before its confirm raises the period to 200 ms and then 400 ms. The
                        // period is set back only when PrepareForSendRequest runs again.
                        RepeatRequestTimer.Interval *= 2;
                        return;
                    }

                    isOneResponseReceived = true;
                    EnhancedTimeoutPendingNodes.Remove(ai.SA);

                    ReleaseFunctionalSynchronization();

                    StopAllTimers();
                    IndicationToReceiver(messageType, ai, messageData, length, result, timestamp);

                    // HandleFinalTimer chooses the final Timeout type. For a physical request that
                    // wants a positive answer it returns at once, because isOneResponseReceived is
                    // now true.
                    HandleFinalTimer();

                    ReportHandlerIdle();
                }
            }
        }

        /// <summary>
        /// Starts the clock on the first call after SetRequest, which is the only place StartTime
        /// is reset, and compares the elapsed whole milliseconds with Nrc78Timeout. Example: with
        /// Nrc78Timeout = 5000, a first 0x78 at t = 0 and another at t = 5200 give true. A
        /// functional request while P3 is active returns false.
        /// </summary>
        protected bool IsNrc78Timeout(AI ai, out uint timeoutMs)
        {
            timeoutMs = request.Timing.Nrc78Timeout;
            if (StartTime.Equals(default(DateTime)))
            {
                StartTime = DateTime.Now;
            }

            if (ai.TAType == TAType.Functional && P3Timer.IsActive )
            {
                // Only relevant for Physical
                return false;
            }

            var timeElapsed = DateTime.Now - StartTime;

            return (uint)timeElapsed.TotalMilliseconds >= timeoutMs;
        }

        /// <summary>
        /// Keeps each node once, so a single Remove on a later response clears it.
        /// </summary>
        private void AddIfNotExsists(AI ai)
        {
            if (!EnhancedTimeoutPendingNodes.Contains(ai.SA))
            {
                EnhancedTimeoutPendingNodes.Add(ai.SA);
            }
        }

        public virtual void Confirm(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception)
        {
            if (detectionModeOn)
            {
                ConfirmDetection(messageType, ai, result, timestamp, exception);
                return;
            }

            ConfirmNormal(messageType, ai, result, timestamp, exception);
        }

        /// <summary>
        /// A failed confirm for this request releases the functional semaphore, then under the lock
        /// it either retries after P3 or, with no retries left, forwards the failure. A good
        /// confirm opens P2 unless positive answers are suppressed and opens P3 for functional or
        /// suppressed requests, then forwards. A physical request opens P2 only, a functional
        /// request P2 and P3, and a suppressed request P3 only.
        /// </summary>
        public virtual void ConfirmNormal(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception)
        {
            using (log.privateLog.Method(nameof(Confirm)))
            {
                try
                {
                    // Runs outside syncObject; the checks read state without the lock, and any
                    // exception is swallowed so that the locked handling below still runs.
                    if (!IsDisposed
                        && NetworkLayerConfirmTimer.IsActive
                        && ai.Equals(request.AI)
                        && result != Result.Ok)
                    {
                        ReleaseFunctionalSynchronization();
                    }
                }
                catch
                {
                    // Just making sure for older boxes without new lib
                }

                using (syncObject.EnterScope())
                {
                    // Runs before the disposed and address checks, so it is invoked for every
                    // confirm, including confirms for other requests.
                    confirmTransitionBaudrateIfNeeded?.Invoke();
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (!NetworkLayerConfirmTimer.IsActive)
                    {
                        return;
                    }


                    if (!ai.Equals(request.AI))
                    {
                        return;
                    }

                    NetworkLayerConfirmTimer.Stop();

                    if (result != Result.Ok)
                    {
                        // Only Result.Error tries a bus-off reconnect, through networkLayer if it
                        // implements IBussOffHandler and otherwise through the provider.
                        if (result == Result.Error)
                        {
                            var busOffHandler = networkLayer; //safe 
                            if (busOffHandler is IBussOffHandler handler)
                            {
                                // on error. eg. tx1 eq bus off error.
                                handler.ReconnectIfBusOff();
                            }
                            else
                            {
                                if (networkLayerProvider is IBussOffHandler busOffHandler2)
                                {
                                    busOffHandler2.ReconnectIfBusOff();
                                }
                            }
                        }


                        // The resend waits GetP3Timeout ms, and the active repeat timer keeps the
                        // handler busy until then.
                        if (repeatCount < MaxNumberOfRepeats)
                        {
                            RepeatRequest(RepeatReason.ConfirmFailure, GetP3Timeout());
                            return;
                        }

                        
                        // With the retries used up, the receiver gets the failed confirm as the
                        // final outcome and no Timeout call follows.
                        ConcludeRequest();
                        ConfirmToReceiver(messageType, ai, result, timestamp, exception);

                        ReportHandlerIdle();
                    }
                    else
                    {
                        if (!IsSuppressPositiveAnswer())
                        {
                            StartP2();
                        }
                        if (IsFunctionalOrSuppressPositiveAnswer())
                        {
                            StartP3();
                        }
                        ConfirmToReceiver(messageType, ai, result, timestamp, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Each detection resend's confirm arrives here. A deferred P2 expiry concludes first. A
        /// matching confirm while P2 and the confirm timer are active stops the confirm timer and
        /// is recorded. It then either ends the attempt (TimeoutA or Error with
        /// breakOnTimeoutAOrError) or schedules the next resend. A failure without break tries a
        /// bus-off reconnect and is not forwarded.
        /// </summary>
        public virtual void ConfirmDetection(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception)
        {
            using (log.privateLog.Method(nameof(Confirm)))
            {
                using (syncObject.EnterScope())
                {
                    confirmTransitionBaudrateIfNeeded?.Invoke();
                    if (IsDisposed)
                    {
                        return;
                    }

                    // ConcludeDetectionTimeout stops every timer, so the P2 check below then
                    // returns.
                    if (waitForDetectionConfirm)
                    {
                        ConcludeDetectionTimeout();
                    }


                    if (!ai.Equals(request.AI))
                    {
                        return;
                    }

                    if (!P2Timer.IsActive || !NetworkLayerConfirmTimer.IsActive)
                    {
                        return;
                    }

                    NetworkLayerConfirmTimer.Stop();

                    LastConfirmInDetectionMode = new MessageConfirm(messageType, ai, result, timestamp, exception);

                    if (breakOnTimeoutAOrError && (result == Result.TimeoutA || result == Result.Error))
                    {
                        ConcludeDetectionTimeout();
                        return;
                    }
                    else
                    {
                        log.privateLog.Debug($"Starting repeat request timer with interval = {RepeatRequestTimer.Interval}.");
                        // The repeat timer restarts after every confirm that does not break, so
                        // resends continue at the repeat period until a response arrives or P2
                        // expires.
                        RepeatRequestTimer.Start();
                    }


                    if (!breakOnTimeoutAOrError && result != Result.Ok)
                    {
                        var busOffHandler = networkLayer; //safe 
                        if (busOffHandler is IBussOffHandler handler)
                        {
                            // on error. eg. tx1 eq bus off error.
                            handler.ReconnectIfBusOff();
                        }
                        else
                        {
                            if (networkLayerProvider is IBussOffHandler busOffHandler2)
                            {
                                busOffHandler2.ReconnectIfBusOff();
                            }
                        }

                        return;
                    }

                    // Only the first successful confirm after SetRequest is forwarded; later
                    // resends are confirmed silently.
                    if (!isConfirmedToReceiver)
                    {
                        isConfirmedToReceiver = true;
                        ConfirmToReceiver(messageType, ai, result, timestamp, exception);
                    }
                }
            }
        }

        public virtual void IndicationFF(MessageType messageType, AI ai, uint length, uint timestamp)
        {
            if (detectionModeOn)
            {
                IndicationFFDetection(messageType, ai, length, timestamp);
                return;
            }
            IndicationFFNormal(messageType, ai, length, timestamp);
        }

        /// <summary>
        /// Accepted only while P2 is active. A first frame stops P2 and moves the node from the
        /// 0x78 list to the first-frame list. A physical request then waits
        /// GetFFToIndicationTimeout for the rest, for example 10200 ms for length 200. A functional
        /// request restarts P2 under the same rule used for a complete response.
        /// </summary>
        public virtual void IndicationFFNormal(MessageType messageType, AI ai, uint length, uint timestamp)
        {
            using (log.privateLog.Method(nameof(IndicationFF)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (!P2Timer.IsActive)
                    {
                        return;
                    }

                    if (!ConcernsOurRequest(ai))
                    {
                        return;
                    }

                    if (IsFunctionalAndResponseAlreadyReceived(ai))
                        return;

                    P2Timer.Stop();

                    EnhancedTimeoutPendingNodes.Remove(ai.SA);

                    FirstFrameReceivedPendingNodes.Add(ai.SA);

                    if (IsPhysical())
                    {

                        NetworkLayerIndicationTimer.Interval = GetFFToIndicationTimeout((int)length);
                        NetworkLayerIndicationTimer.Start();
                    }
                    else
                    {
                        if (IsAnyEnhancedTimeoutPendingNodes || !IsSuppressPositiveAnswer())
                        {
                            StartP2();
                        }
                    }

                    IndicationFFToReceiver(messageType, ai, length, timestamp);
                }
            }
        }

        /// <summary>
        /// Only functional requests filter repeats; for a physical request the result is false
        /// whatever the list holds.
        /// </summary>
        private bool IsFunctionalAndResponseAlreadyReceived(AI ai)
        {
            var tuple = ai.IsExtensionUsed
                ? new Tuple<ushort, ushort?>(ai.SA, ai.AE)
                : new Tuple<ushort, ushort?>(ai.SA, null);

            var result = request.AI.TAType == TAType.Functional && _respondedNodes.Contains(tuple);
            if (result)
                log.privateLog.Debug($"Indication ignored since response already received from 0x{ai.SA:X2}.");

            return result;
        }

        /// <summary>
        /// Only tracks the node and forwards the first frame. P2 keeps running as the detection
        /// window, and no indication timer starts.
        /// </summary>
        public virtual void IndicationFFDetection(MessageType messageType, AI ai, uint length, uint timestamp)
        {
            using (log.privateLog.Method(nameof(IndicationFF)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (!P2Timer.IsActive)
                    {
                        return;
                    }

                    if (!ConcernsOurRequest(ai))
                    {
                        return;
                    }

                    EnhancedTimeoutPendingNodes.Remove(ai.SA);

                    FirstFrameReceivedPendingNodes.Add(ai.SA);

                    IndicationFFToReceiver(messageType, ai, length, timestamp);
                }
            }
        }

        /// <summary>
        /// IReceiver member not used for input: outcomes leave this class through
        /// TimeoutToReceiver, and a call here throws.
        /// </summary>
        public void Timeout(TimeoutType reason, AI ai, Exception exceptionObject)
        {
            throw new Exception("This method should not be called.");
        }

        internal void FireIfActive(TimingTimer timer)
        {
            using (syncObject.EnterScope())
            {
                if (timer.IsActive)
                {
                    timer.Fire();
                }
            }
        }

        /// <summary>
        /// Stops the timer before firing it, so the callback no longer sees it as active. For P2,
        /// HandleIfFinalTimer can then find every timer stopped.
        /// </summary>
        internal void FireAndStopIfActive(TimingTimer timer)
        {
            using (syncObject.EnterScope())
            {
                if (timer.IsActive)
                {
                    timer.Stop();
                    timer.Fire();
                }
            }
        }

        /// <summary>
        /// Same as FireIfActive but without taking syncObject, so the check and Fire are serialized
        /// only if the caller already holds the lock.
        /// </summary>
        internal void FireIfActiveUnsafe(TimingTimer timer)
        {
            if (timer.IsActive)
            {
                timer.Fire();
            }
        }

        internal static int GetFFToIndicationTimeout(int messageLength)
        {
            return FFIndicationToIndicationTimeout + messageLength;
        }

        /// <summary>
        /// Counts the frames after the first for messages over 7 bytes, then adds 13970/100 ms,
        /// truncated, for each frame beyond one. Examples: 7 bytes gives 10000; 20 bytes gives 1 +
        /// 13/7 = 2 frames, 139, so 10139; 100 bytes gives 1 + 93/7 = 14 frames, 181610/100 = 1816,
        /// so 11816.
        /// </summary>
        internal static int GetRequestToConfirmTimeout(uint messageLength)
        {
            uint numberOfConsecutiveFrames = 0;
            if (messageLength > 7)
            {
                // The > 7 guard keeps the unsigned subtraction from wrapping: at 8 bytes it yields
                // 1 and a single frame.
                numberOfConsecutiveFrames = 1 + (messageLength - 6 - 1) / 7;
            }

            int length = 0;
            if (numberOfConsecutiveFrames > 1)
            {
                length = (int)(13970 * (numberOfConsecutiveFrames - 1) / 100);
            }

            return RequestToConfirmBaseTimeout + length;
        }

        private void NetworkLayerConfirmTimeout(object o)
        {
            if (detectionModeOn)
            {
                NetworkLayerConfirmDetectionTimeout(o);
                return;
            }
            NetworkLayerConfirmNormalTimeout(o);
        }

        /// <summary>
        /// When no confirm arrives in time, the functional semaphore is released first. Under the
        /// lock, the receiver then gets ErrorNetworkLayerMissedConfirm with a read error over the
        /// same window, and idle is reported. There is no retry. The bus-off reconnect runs after
        /// the lock is dropped, and only when the timeout was reported, because the early returns
        /// leave the method.
        /// </summary>
        private void NetworkLayerConfirmNormalTimeout(object o)
        {
            using (log.privateLog.Method(nameof(NetworkLayerConfirmTimeout)))
            {
                ReleaseFunctionalSynchronization();
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (P2Timer.IsActive) // Confirmed already
                    {
                        return;
                    }

                    var exception = GetReadError(GetRequestToConfirmTimeout(request.Length));
                    TimeoutToReceiver(TimeoutType.ErrorNetworkLayerMissedConfirm, request.AI, exception);
                    ReportHandlerIdle();

                }

                var busOffHandler = networkLayer; //safe 
                if (busOffHandler is IBussOffHandler handler)
                {
                    // on error. eg. tx1 eq bus off error.
                    handler.ReconnectIfBusOff();
                }
                else
                {
                    if (networkLayerProvider is IBussOffHandler busOffHandler2)
                    {
                        busOffHandler2.ReconnectIfBusOff();
                    }
                }

            }
        }

        /// <summary>
        /// When a detection send goes unconfirmed, the method concludes if P2 has already expired
        /// and tries a bus-off reconnect. If the window is still open, it resends at once rather
        /// than waiting for the repeat timer.
        /// </summary>
        private void NetworkLayerConfirmDetectionTimeout(object o)
        {
            using (log.privateLog.Method(nameof(NetworkLayerConfirmDetectionTimeout)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (waitForDetectionConfirm)
                    {
                        ConcludeDetectionTimeout();
                    }

                    var busOffHandler = networkLayer; //safe 
                    if (busOffHandler is IBussOffHandler handler)
                    {
                        // on error. eg. tx1 eq bus off error.
                        handler.ReconnectIfBusOff();
                    }
                    else
                    {
                        if (networkLayerProvider is IBussOffHandler busOffHandler2)
                        {
                            busOffHandler2.ReconnectIfBusOff();
                        }
                    }


                    // An Indication could have been missing/lost between the retires

                    if (P2Timer.IsActive)
                    {
                        RepeatRequestDetectionTimeout(null);
                    }




                }
            }
        }

        private void ReserveToSendTimeout()
        {
            NetworkLayerConfirmTimer.Stop();
            var exception = log.privateLog.Error(new Exception("Failed to reserve request handler."));
            TimeoutToReceiver(TimeoutType.MessageNotSentAfterRetries, request.AI, exception);
            ReportHandlerIdle();
        }

        /// <summary>
        /// Ends the exchange for every node, not only the one that sent 0x78. All timers stop and
        /// both lists are cleared before the receiver gets an exception built from the node, the
        /// service byte and the limit.
        /// </summary>
        private void Nrc78Timeout(AI ai, byte si, uint timeoutMs)
        {
            StopAllTimers();
            ClearPendingLists();
            Exception exception = new Nrc78TimeoutException(ai, (ServiceIdentifier)si, timeoutMs);
            TimeoutToReceiver(TimeoutType.Nrc78Timeout, ai, exception);
            ReportHandlerIdle();
        }

        /// <summary>
        /// Releases only for a functional request that holds the reservation, and clears the flag
        /// first so that a second call does nothing. Exceptions are swallowed so that callers carry
        /// on.
        /// </summary>
        private void ReleaseFunctionalSynchronization()
        {
            try
            {
                if (IsFunctional() && FunctionalSynchronization != null && IHaveTheFunctionalSynchronisation)
                {
                    IHaveTheFunctionalSynchronisation = false;
                    FunctionalSynchronization.Release();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves requestTicket to a local and nulls the field before releasing, so each ticket is
        /// released once even though SendRequest, ResetAndReleaseBlocks and Dispose all call this.
        /// </summary>
        private void ReleaseRequestSynchronization()
        {
            try
            {
                var ticket = requestTicket;
                requestTicket = null;
                ticket?.Release();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Asks the side that is set for an error covering timeInterval + 100 ms. Returns null when
        /// networkLayer does not implement IReadErrorable or the provider's ReadErrorable is null.
        /// </summary>
        private Exception GetReadError(int timeInterval)
        {
            IReadErrorable readErrorable;
            if (networkLayer != null)
            {
                readErrorable = networkLayer as IReadErrorable;
            }
            else
            {
                readErrorable = networkLayerProvider.ReadErrorable;
            }

            return readErrorable?.GetReadError((uint)(timeInterval + 100));
        }

        private void RepeatRequestTimeout(object o)
        {
            if (detectionModeOn)
            {
                RepeatRequestDetectionTimeout(o);
                return;
            }
            RepeatRequestNormalTimeout(o);
        }

        /// <summary>
        /// Counts and logs the resend, then sends through SendRequest, which refuses while any
        /// timer is active. The paths that schedule a repeat stop the other timers or leave them
        /// stopped, and a refusal is logged as fatal.
        /// </summary>
        private void RepeatRequestNormalTimeout(object o)
        {
            using (log.privateLog.Method(nameof(RepeatRequestTimeout)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    repeatCount++;

                    log.privateLog.State($"Repeat request. Reason: {repeatReason}.");


                    Statistics.IncrementNumberOfResends();

                    if (!SendRequest(null))
                    {
                        log.privateLog.Fatal(new InvalidOperationException("Handler unexpectedly BUSY when trying to repeat request."));
                    }
                }
            }
        }

        /// <summary>
        /// Resends directly and bypasses SendRequest, so neither the link-control hook nor
        /// PrepareForSendRequest runs. Responded-node tracking and P2 carry over, and only the
        /// confirm timer restarts, with its last interval. Once every timer has stopped, this does
        /// nothing.
        /// </summary>
        private void RepeatRequestDetectionTimeout(object state)
        {
            using (log.privateLog.Method($"{nameof(RepeatRequestTimeout)}(detectionMode)"))
            {
                using (syncObject.EnterScope())
                {
                    if (AreAllTimersStopped())
                    {
                        return;
                    }

                    // Not resetting the timer. Let the module decide how many times to repeat.

                    NetworkLayerConfirmTimer.Start();
                    SendNetworkLayerRequest();
                }
            }
        }

        private void NetworkLayerIndicationTimeout(object o)
        {
            if (detectionModeOn)
            {
                NetworkLayerIndicationDetectionTimeout(o);
                return;
            }
            NetworkLayerIndicationNormalTimeout(o);
        }

        /// <summary>
        /// Ends the exchange only when no other timer is active. With a node still in the
        /// first-frame list, the ending is ErrorNetworkLayerMissedIndicationAfterFF.
        /// </summary>
        private void NetworkLayerIndicationNormalTimeout(object o)
        {
            using (log.privateLog.Method(nameof(NetworkLayerIndicationTimeout)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    HandleIfFinalTimer();
                }
            }
        }

        /// <summary>
        /// Calls HandleFinalTimer without checking whether P2 or another timer is still active.
        /// </summary>
        private void NetworkLayerIndicationDetectionTimeout(object o)
        {
            using (log.privateLog.Method(nameof(NetworkLayerIndicationTimeout)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    HandleFinalTimer();
                }
            }
        }

        private void P2Timeout(object o)
        {
            if (detectionModeOn)
            {
                P2DetectionTimeout(o);
                return;
            }
            P2NormalTimeout(o);
        }

        /// <summary>
        /// For a physical request, P2 expiry tries a bus-off reconnect and, while retries remain,
        /// resends with a 0 ms delay. Otherwise, and for functional requests, the exchange ends if
        /// no other timer is active, so a functional request whose P3 is still active ends when P3
        /// expires.
        /// </summary>
        private void P2NormalTimeout(object o)
        {
            using (log.privateLog.Method(nameof(P2Timeout)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }





                    if (request.AI.TAType == TAType.Physical)
                    {
                        var busOffHandler = networkLayer; //safe 
                        if (busOffHandler is IBussOffHandler handler)
                        {
                            // on error. eg. tx1 eq bus off error.
                            handler.ReconnectIfBusOff();
                        }
                        else
                        {
                            if (networkLayerProvider is IBussOffHandler busOffHandler2)
                            {
                                busOffHandler2.ReconnectIfBusOff();
                            }
                        }


                        if (repeatCount < MaxNumberOfRepeats)
                        {
                            RepeatRequest(RepeatReason.P2Timeout, 0);
                            return;
                        }
                    }

                    HandleIfFinalTimer();
                }
            }
        }

        /// <summary>
        /// End of the detection window. If the latest resend is still unconfirmed, setting
        /// waitForDetectionConfirm defers the outcome to that confirm or to its timeout.
        /// </summary>
        private void P2DetectionTimeout(object state)
        {
            using (log.privateLog.Method(nameof(P2DetectionTimeout)))
            {
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (NetworkLayerConfirmTimer.IsActive)
                    {
                        waitForDetectionConfirm = true;
                    }
                    else
                    {
                        ConcludeDetectionTimeout();
                    }
                }
            }
        }


        /// <summary>
        /// Maps the last confirm to the outcome. No confirm gives ErrorNetworkLayerMissedConfirm
        /// with a read error over P2's interval, which stays readable after the stop. A failed
        /// confirm is forwarded as it is. A successful physical request gives
        /// NoResponseAfterRetries, and a successful functional one gives OkToSendNextMessage.
        /// </summary>
        private void ConcludeDetectionTimeout()
        {
            ReleaseFunctionalSynchronization();
            StopAllTimers();
            ConcludeRequest();

            if (LastConfirmInDetectionMode == null)
            {
                var exception = GetReadError(P2Timer.Interval);
                TimeoutToReceiver(TimeoutType.ErrorNetworkLayerMissedConfirm, request.AI, exception);
            }
            else if (LastConfirmInDetectionMode.Result != Result.Ok)
            {
                ConfirmToReceiver(LastConfirmInDetectionMode.MessageType, LastConfirmInDetectionMode.Ai, LastConfirmInDetectionMode.Result, LastConfirmInDetectionMode.Timestamp, LastConfirmInDetectionMode.Exception);
            }
            else if (IsPhysical())
            {
                TimeoutToReceiver(TimeoutType.NoResponseAfterRetries, request.AI, indicationLengthException);
            }
            else
            {
                TimeoutToReceiver(TimeoutType.OkToSendNextMessage, request.AI, null);
            }

            ReportHandlerIdle();
            waitForDetectionConfirm = false;
        }

        /// <summary>
        /// Schedules RepeatRequestTimeout after interval ms; callers pass 0 for an immediate
        /// resend.
        /// </summary>
        private void RepeatRequest(RepeatReason repeatReason, int interval)
        {
            this.repeatReason = repeatReason;
            RepeatRequestTimer.Interval = interval;
            RepeatRequestTimer.Start();
        }

        private bool IsPhysicalResponseWanted()
        {
            return request.AI.TAType == TAType.Physical && !request.SuppressPositiveAnswer;
        }

        /// <summary>
        /// Releases the functional reservation when the P3 window ends, then ends the exchange if
        /// nothing else is running. An active P2 leaves the final report to its own expiry.
        /// </summary>
        private void P3Timeout(object o)
        {
            using (log.privateLog.Method(nameof(P3Timeout)))
            {
                ReleaseFunctionalSynchronization();
                using (syncObject.EnterScope())
                {
                    if (IsDisposed)
                    {
                        return;
                    }

                    HandleIfFinalTimer();
                }
            }
        }

        private void HandleIfFinalTimer()
        {
            if (AreAllTimersStopped())
            {
                HandleFinalTimer();
            }
        }

        /// <summary>
        /// Clears the pending lists and picks the Timeout type in priority order: an unfinished
        /// first frame, an unanswered 0x78, a wanted physical answer that never came, else
        /// OkToSendNextMessage. For example, a functional request that two nodes answered fully
        /// ends with OkToSendNextMessage. A physical request that got its answer returns without
        /// any report.
        /// </summary>
        private void HandleFinalTimer()
        {
            if (IsPhysicalResponseWanted() && isOneResponseReceived)
            {
                return;
            }

            if (IsAnyFirstFrameReceivedPendingNodes)
            {
                ConcludeRequest();
                TimeoutToReceiver(TimeoutType.ErrorNetworkLayerMissedIndicationAfterFF, request.AI, GetError(FFIndicationToIndicationTimeout));
            }
            else if (IsAnyEnhancedTimeoutPendingNodes)
            {
                ConcludeRequest();
                TimeoutToReceiver(TimeoutType.NoResponseAfterRetries, request.AI, GetError(GetP2Timeout()));
            }
            else if (IsPhysicalResponseWanted())
            {
                ConcludeRequest();
                TimeoutToReceiver(TimeoutType.NoResponseAfterRetries, request.AI, GetError(GetP2Timeout()));

            }
            else
            {

                ConcludeRequest();
                TimeoutToReceiver(TimeoutType.OkToSendNextMessage, request.AI, null);
            }

            ReportHandlerIdle();
        }

        private Exception GetError(int timeout)
        {
            return indicationLengthException ?? GetReadError(timeout);
        }

        /// <summary>
        /// The receiver may be null, and then outcomes are dropped; the other forwarding helpers
        /// below follow the same rule.
        /// </summary>
        private void ConfirmToReceiver(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception)
        {
            receiver?.Confirm(messageType, ai, result, timestamp, exception);
        }

        private void IndicationToReceiver(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            receiver?.Indication(messageType, ai, messageData, length, result, timestamp);
        }

        private void IndicationFFToReceiver(MessageType messageType, AI ai, uint length, uint timestamp)
        {
            receiver?.IndicationFF(messageType, ai, length, timestamp);
        }

        private void TimeoutToReceiver(TimeoutType timeoutType, AI ai, Exception exception)
        {
            receiver?.Timeout(timeoutType, ai, exception);
        }

        internal bool AreAllTimersStopped()
        {
            return !P2Timer.IsActive && !P3Timer.IsActive && !NetworkLayerConfirmTimer.IsActive && !NetworkLayerIndicationTimer.IsActive && !RepeatRequestTimer.IsActive;
        }

        internal MessageRequest Request => request;

        private bool IsAnyEnhancedTimeoutPendingNodes => EnhancedTimeoutPendingNodes.Count > 0;

        private bool IsAnyFirstFrameReceivedPendingNodes => FirstFrameReceivedPendingNodes.Count > 0;

        /// <summary>
        /// A positive response is the request's first byte plus 0x40, cast to byte: request 0x22
        /// expects 0x62, and 0xC0 wraps to 0x00.
        /// </summary>
        private bool IsOkResponse(byte[] messageData)
        {
            byte okResponse = (byte)(request.MessageData[0] + 0x40);
            return messageData[0] == okResponse;
        }

        /// <summary>
        /// Negative when byte 0 is 0x7F and byte 1 echoes the request's first byte. A 0x7F message
        /// whose length is not exactly 3 makes the length check land in the catch, which stores the
        /// error and returns false; IsOkResponse then drops the message.
        /// </summary>
        private bool IsNegativeResponse(byte[] messageData, uint length)
        {
            bool result;
            try
            {
                result = messageData[0] == 0x7F;
                if (result)
                {
                    Checking.Check.Require(log, length == 3, "length", "Valid length for negative response: 3.");
                    var sid = request.MessageData[0];
                    result = messageData[1] == sid;
                }
            }
            catch (Exception e)
            {
                indicationLengthException = e;
                return false;
            }

            return result;
        }

        /// <summary>
        /// Accepts lengths from 1 to 4095 whose buffer holds at least length bytes. A pass clears
        /// any earlier length error, and a failure stores it.
        /// </summary>
        private bool IsIndicationLengthValid(byte[] messageData, uint length)
        {
            try
            {
                Checking.Check.InRange.Require(log, length > 0 && length < 4096, "length", length, "Valid indication length is: 1-4095.");
                Checking.Check.Require(log, messageData.Length >= length, "messageData", "Actual data is shorter than length.");
                indicationLengthException = null;
            }
            catch (Exception e)
            {
                indicationLengthException = e;
                return false;
            }

            return true;
        }

        private bool IsFunctionalOrSuppressPositiveAnswer()
        {
            return request.AI.TAType == TAType.Functional || request.SuppressPositiveAnswer;
        }

        private bool IsSuppressPositiveAnswer()
        {
            return request.SuppressPositiveAnswer;
        }

        private bool IsFunctional()
        {
            return request.AI.TAType == TAType.Functional;
        }

        private bool IsPhysical()
        {
            return request.AI.TAType == TAType.Physical;
        }

        private int GetP2Timeout()
        {
            return IsAnyEnhancedTimeoutPendingNodes ? request.Timing.P2ClientExt : request.Timing.P2Client;
        }

        internal int GetP3Timeout()
        {
            return IsFunctional() ? request.Timing.P3CanFunctional : request.Timing.P3CanPhysical;
        }

        private void StartP2()
        {
            P2Timer.Interval = GetP2Timeout();
            P2Timer.Start();
        }

        private void StartP3()
        {
            P3Timer.Interval = GetP3Timeout();
            P3Timer.Start();
        }

        /// <summary>
        /// Reads byte 2 without a check; it is only called after IsNegativeResponse returned true,
        /// which needs length 3 and therefore a byte at that index.
        /// </summary>
        private static bool IsRequestForEnhancedTimeout(byte[] messageData)
        {
            return messageData[2] == 0x78;
        }
        /// <summary>
        /// Used as the resend delay for functional indication failures, so the resend waits as long
        /// as the longest open window. Example: with P2 at 50 and P3 at 5000 the delay is 5000;
        /// with neither active it is 0.
        /// </summary>
        private int GetMaxActiveP2OrP3()
        {
            int max = 0;
            if (P2Timer.IsActive)
            {
                max = P2Timer.Interval;
            }
            if (P3Timer.IsActive)
            {
                if (P3Timer.Interval > max)
                {
                    max = P3Timer.Interval;
                }
            }

            return max;
        }

        private void HandleNetworkLayerIndicationFailure(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            if (detectionModeOn)
            {
                HandleNetworkLayerIndicationFailureDetection(messageType, ai, messageData, length, result, timestamp);
                return;
            }
            HandleNetworkLayerIndicationFailureNormal(messageType, ai, messageData, length, result, timestamp);
        }

        /// <summary>
        /// Only clears the pending lists; the detection window and the repeat timer keep running,
        /// so a later resend can still succeed.
        /// </summary>
        private void HandleNetworkLayerIndicationFailureDetection(MessageType messageType, AI ai,
            byte[] messageData, uint length, Result result, uint timestamp)
        {
            ClearPendingLists();
        }

        /// <summary>
        /// With retries left, every timer stops and the request is resent after 0 ms (physical) or
        /// after the longest open P2 or P3 (functional). With none left, the failed indication is
        /// forwarded as the final outcome.
        /// </summary>
        private void HandleNetworkLayerIndicationFailureNormal(MessageType messageType, AI ai,
            byte[] messageData, uint length, Result result, uint timestamp)
        {
            if (repeatCount < MaxNumberOfRepeats)
            {
                int timeoutInterval = 0;
                if (request.AI.TAType == TAType.Functional)
                {
                    timeoutInterval = GetMaxActiveP2OrP3();
                }
                StopAllTimers();
                ClearPendingLists();
                RepeatRequest(RepeatReason.IndicationFailure, timeoutInterval);
                return;
            }

            StopAllTimers();
            ConcludeRequest();
            IndicationToReceiver(messageType, ai, messageData, length, result, timestamp);

            ReportHandlerIdle();
        }

        /// <summary>
        /// A message concerns this request when its ai.TA equals the request's ai.SA. For a
        /// physical request, its ai.SA must also equal the request's ai.TA; a functional request
        /// accepts any sender.
        /// </summary>
        private bool ConcernsOurRequest(AI ai)
        {
            if (ai.TA == request.AI.SA)
            {
                // We should make sure that if functional request S1-TesterPresent (802010) is sent with SuppressPositive set:
                // Response: S1-TesterPresent-Response (C02010) is accepted with any TA
                // but if request is sent physical 0001 (=> response 8001) it should only be accepted from the node 0001.
                if (request.AI.TAType == TAType.Functional)
                {
                    return true;
                }

                return ai.SA == request.AI.TA;
            }
            return false;
        }
    }
}
