/*
 * Routes ISO 15765 diagnostic traffic between one network layer handler and per-address request
 * handlers, and keeps one coordinator per network layer handler in a static registry. Callers get
 * a RequestHandler through GetRequestHandler or the session reservation methods. These ask the
 * agencies queue for admission, then pick or create the functional handler or the physical handler
 * for the target address under _syncObject, and wait on the handler's send gate only after the
 * lock is released. Functional and physical traffic exclude each other, and busy physical handlers
 * are capped. Indication, IndicationFF and Confirm events from the network layer are passed to
 * session handling and to the matching handlers. Session control uses a second functional handler,
 * which takes over the functional synchronization from the normal one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Handlers.Common;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Sessions;
using SessionTarget = Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer.SessionTarget;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler {
    /// <summary>
    /// Coordinates diagnostic communication.
    /// </summary>
    internal class TorronixCoordinator : ICoordinator, IDisposable, INetworkLayerProvider, IReservable, ISessionRequestHandlerProvider, IIso15765Statisticable, IBussOffHandler
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(TorronixCoordinator)));

        /// <summary>
        /// Optional hook. When set, GetRequestHandler calls WaitToContinue on it right after
        /// entering _syncObject, so the calling thread can be held at that point while it owns the
        /// lock.
        /// </summary>
        internal IExecutionControl GetRequestHandlerEnteredSyncLock;

        /// <summary>
        /// Registry keyed by network layer handler. The constructor fills it through NewInstance,
        /// Dispose empties it through DisposedInstance, and the GetInstace overloads look here
        /// before constructing, which keeps one coordinator per handler.
        /// </summary>
        private static readonly IDictionary<ICommunicationServices, TorronixCoordinator> coordinators =
            new Dictionary<ICommunicationServices, TorronixCoordinator>();

        internal readonly ICommunicationServices networkLayer;
        internal readonly IDiagnosticServices appLayer;

        /// <summary>
        /// Shared handler for all functional requests. It is created on the first functional
        /// request or session reservation and is then reused through SetRequest.
        /// </summary>
        private FunctionalRequestHandler functionalHandler;
        /// <summary>
        /// Non-null only between a functional ReserveSessionRequestHandler and
        /// FreeSessionRequestHandler. While it is set, functional requests that ask to block new
        /// requests are refused, and functional Confirms go to it instead of functionalHandler.
        /// </summary>
        private FunctionalRequestHandler sessionFunctionalHandler;
        /// <summary>
        /// One handler per target address (request.AI.TA). Each is created on the first request to
        /// that address and reused afterwards.
        /// </summary>
        private readonly Dictionary<ushort, PhysicalRequestHandler> physicalHandlers = new Dictionary<ushort, PhysicalRequestHandler>();

        /// <summary>
        /// Single-slot semaphore, handed to the request handlers through the
        /// FunctionalSynchronization property.
        /// </summary>
        internal readonly LoggingSemaphore functionalSynchronization = new LoggingSemaphore(new SemaphoreSlim(1, 1), "functionalSynchronization");
        internal readonly FifoGate requestSynchronization = new FifoGate();

        /// <summary>
        /// Created in the constructor and set to null in Dispose, which is why Indication and the
        /// close methods reach it through the null-conditional operator.
        /// </summary>
        internal SessionHandling sessionHandling;

        private readonly IFlowControl flowControl;

        private readonly LinkControlTransmissionPauseHandler linkControlTransmissionPauseHandler;

        /// <summary>
        /// True only while a functional session reservation is running. GetFunctionalRequestHandler
        /// reads it under _syncObject to refuse blocking requests, but it is written outside the
        /// lock, hence volatile.
        /// </summary>
        private volatile bool isSessionControlWaiting;

        /// <summary>
        /// Guards functionalHandler, sessionFunctionalHandler and physicalHandlers. It is also
        /// exposed to the handlers as INetworkLayerProvider.syncObject.
        /// </summary>
        internal readonly Lock _syncObject = new Lock();
        /// <summary>
        /// Admission queue keyed by TAType and address. GetRequestHandler asks it for access and
        /// thanks it afterwards, Reserve books slots in it, and HandlerIdle notifies it.
        /// </summary>
        private readonly HandlerAgencies agencies = new HandlerAgencies();
        /// <summary>
        /// Indication brackets its read of sessionFunctionalHandler with EnterAndWait and Leave on
        /// this control, while holding _syncObject.
        /// </summary>
        internal ExecutionControl IndicationControl = new ExecutionControl();

        /// <summary>
        /// Read through the GetLinkControlTransmissionPauseMs delegate on each use, so a change
        /// also reaches the handlers that already exist.
        /// </summary>
        public uint LinkControlTransmissionPauseMs { get; set; } = 300;

        public IDiagnosticServices AppLayer => appLayer;

        /// <summary>
        /// Gets an instace of this class. One instance per network layer handler.
        /// </summary>
        public static TorronixCoordinator GetInstace(ICommunicationServices networkLayerHandler, IDiagnosticServices appLayer) {
            TorronixCoordinator coordinator;
            return coordinators.TryGetValue(networkLayerHandler, out coordinator)
                ? coordinator
                : new TorronixCoordinator(networkLayerHandler, appLayer);
        }

        /// <summary>
        /// Gets an instace of this class. One instance per network layer handler.
        /// </summary>
        public static TorronixCoordinator GetInstace(ICommunicationServices networkLayerHandler) {
            TorronixCoordinator coordinator;
            return coordinators.TryGetValue(networkLayerHandler, out coordinator)
                ? coordinator
                : new TorronixCoordinator(networkLayerHandler);
        }

        /// <summary>
        /// Chains to the other constructor, so registration and event subscription are done before
        /// appLayer is assigned.
        /// </summary>
        private TorronixCoordinator(ICommunicationServices networkLayerHandler, IDiagnosticServices appLayer) : this(networkLayerHandler)
        {
            this.appLayer = appLayer;
        }

        /// <summary>
        /// GetTiming returns this value for every AI.
        /// </summary>
        public TimingParameters DefaultTiming { get; set; } = new TimingParameters(true);

        /// <summary>
        /// Gets or sets a value indicating whether to automatically handle tester present messages.
        /// </summary>
        public bool AutomaticallyHandleTesterPresent { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether to automatically handle ack and suspend messages.
        /// </summary>
        public bool AutomaticFlowControl { get; set; } = true;

        /// <summary>
        /// Gets or sets the maximum number of simultaneous physical requests. Requests beyond this will get an <see cref="SimultaneousPhysicalRequestsMaxException"/>.
        /// </summary>
        public ushort SimultaneousPhysicalRequestsMax { get; set; } = 5;
        /// <summary>
        /// Registers itself in the static registry before anything else. It then subscribes to the
        /// three network layer events and picks up flow control when the handler offers it.
        /// </summary>
        private TorronixCoordinator(ICommunicationServices networkLayerHandler) {
            NewInstance(networkLayerHandler, this);

            networkLayer = networkLayerHandler;
            networkLayer.USData.Confirm += Confirm;
            networkLayer.USData.Indication += Indication;
            networkLayer.USDataFF.Indication += IndicationFF;

            // When the network layer does not implement IFlowControlServices, flowControl stays
            // null and CheckFlowControl does nothing.
            var flowControlProvider = networkLayerHandler as IFlowControlServices;
            if (flowControlProvider != null)
            {
                flowControl = flowControlProvider.FlowControl;
            }

            sessionHandling = new SessionHandling(this);
            // A method group is passed, not the current value, so a later change to
            // LinkControlTransmissionPauseMs is seen by the pause handler.
            linkControlTransmissionPauseHandler = new LinkControlTransmissionPauseHandler(GetLinkControlTransmissionPauseMs);
        }

        /// <summary>
        /// Order matters. The session handlers are closed while sessionHandling and
        /// physicalHandlers still exist. Then sessionHandling and the request handlers are
        /// disposed, the events are unsubscribed, and the instance is removed from the registry.
        /// </summary>
        public void Dispose()
        {
            CloseAllSessionHandlers();
            if (sessionHandling != null) {
                sessionHandling.Dispose();
                sessionHandling = null;
            }

            using (_syncObject.EnterScope()) {
                if (functionalHandler != null) {
                    functionalHandler.Dispose();
                    functionalHandler = null;
                }

                foreach (PhysicalRequestHandler physicalHandler in physicalHandlers.Values) {
                    physicalHandler.Dispose();
                }
            }

            // Unsubscribing stops the network layer from calling Confirm or Indication on a
            // disposed coordinator.
            if (networkLayer != null) {
                networkLayer.USData.Confirm -= Confirm;
                networkLayer.USData.Indication -= Indication;
                networkLayer.USDataFF.Indication -= IndicationFF;
            }
            agencies.Dispose();

            // After removal, a later GetInstace for the same network layer handler builds a fresh
            // coordinator.
            DisposedInstance(networkLayer);
        }

        /// <summary>
        /// The AI is ignored; every address gets DefaultTiming.
        /// </summary>
        public TimingParameters GetTiming(AI ai) {
            return DefaultTiming;
        }

        /// <summary>
        /// Closes all physical session handlers and then the functional one, within one hold of
        /// _syncObject.
        /// </summary>
        public void CloseAllSessionHandlers() {
            using (log.privateLog.TraceMethod()) {
                using (_syncObject.EnterScope()) {
                    CloseAllPhysicalSessionHandlers();
                    CloseFunctionalSessionHandler();
                }
            }

        }

        private void CloseAllPhysicalSessionHandlers()
        {
            if (physicalHandlers == null)
            {
                return;
            }

            // The targets are copied into a list first, so closing does not iterate
            // physicalHandlers directly. Each target takes the handler's PhysicalAddress with
            // TAType.Physical.
            var targets = new List<SessionTarget>(physicalHandlers.Select(
                physicalHandler => new SessionTarget(physicalHandler.Value.PhysicalAddress, TAType.Physical)));

            foreach (var sessionTarget in targets)
            {
                ClosePhysicalSessionHandler(sessionTarget);
            }
        }

        /// <summary>
        /// Stops the physical session handler for the address if one exists. The session manager is
        /// told that the target left the extended session even when no session handler was found.
        /// </summary>
        public void ClosePhysicalSessionHandler(SessionTarget target) {

            using (_syncObject.EnterScope()) {
                PhysicalSessionHandler sessionHandler = sessionHandling?.GetPhysical(target.TargetAddress);
                sessionHandler?.Stop();

                // Inform session manager that this target has left the extended session
                LeavingExtendedSession(target);
            }
        }

        public void CloseFunctionalSessionHandler() {
            using (_syncObject.EnterScope()) {
                // The broker removes a closing connection before its layers are disposed; its address is then the
                // DoCAN default, and the session manager skips a connection it no longer holds.
                IConnection connection = Tea2PlusContext.CommunicationBroker.GetConnection(AppLayer);
                // Example: when the broker no longer has a connection for AppLayer, the target
                // becomes the DoCAN default broadcast address. Otherwise the address mapped from
                // the connection is used.
                SessionTarget target = new SessionTarget(connection == null ? ConnectionToAddress<BroadcastAddress>.Instance.DefaultDoCanAddress
                    : ConnectionToAddress<BroadcastAddress>.Instance.Get(connection), TAType.Functional);

                // Does nothing when sessionHandling or its functional session handler is null.
                sessionHandling?.Functional?.Stop();

                // Inform session manager that this target has left the extended session
                LeavingExtendedSession(target);
            }
        }

        /// <summary>
        /// The connection is looked up again on every call, and it can be null here (see
        /// CloseFunctionalSessionHandler).
        /// </summary>
        public void LeavingExtendedSession(SessionTarget target) {
            IConnection connection = Tea2PlusContext.CommunicationBroker.GetConnection(AppLayer);
            Tea2PlusContext.SessionManager.LeavingExtendedSession(connection, target);
        }

        /// <summary>
        /// Admission comes first, then handler selection under _syncObject, then the send gate
        /// outside the lock. ThankYou is sent only when a handler is returned. Any refusal returns
        /// null and sets exception, and the admission refusal wraps the agencies' own exception.
        /// </summary>
        public RequestHandler GetRequestHandler(MessageRequest request, IReceiver receiver, out Exception exception, bool blockNewRequests) {
            using (log.privateLog.TraceMethod()) {
                var admission = agencies.GrantAccess(request.AI.TAType, request.AI.TA);
                if (!admission.IsGranted) {
                    exception = log.privateLog.Warn(new CommunicationChannelNotFirstInLineException(request.AI.TA, request.AI.TAType, admission.Exception));
                    return null;
                }

                RequestHandler handler;
                using (_syncObject.EnterScope()) {
                    // Test hook, reached only while _syncObject is held.
                    GetRequestHandlerEnteredSyncLock?.WaitToContinue();
                    // Every TAType other than Functional takes the physical path.
                    handler = (request.AI.TAType == TAType.Functional) ? GetFunctionalRequestHandler(request, receiver, out exception, blockNewRequests) : GetPhysicalRequestHandler(request, receiver, out exception);
                }
                // Acquire the send gate only after the lock is released, to avoid deadlocks
                if (handler != null && !AcquireSendGate(handler, out exception)) {
                    // The handler stays registered in physicalHandlers or functionalHandler; only
                    // this caller gets null.
                    handler = null;
                }
                // ThankYou is sent only after admission, selection and the send gate have all
                // succeeded.
                if (handler != null) {
                    agencies.ThankYou(request.AI.TAType, request.AI.TA);
                }

                return handler;
            }
        }

        /// <summary>
        /// Same as the overload above, but the reason for a refusal is discarded.
        /// </summary>
        public RequestHandler GetRequestHandler(MessageRequest request, IReceiver receiver, bool blockNewRequests) {
            return GetRequestHandler(request, receiver, out _, blockNewRequests);
        }

        /// <summary>
        /// Waits up to the handler's BlockNewRequestsTimeoutMs to block new requests. On timeout,
        /// the handler's claims are released and an access-refused exception is built, and false is
        /// returned.
        /// </summary>
        private static bool AcquireSendGate(RequestHandler handler, out Exception exception) {
            exception = null;
            if (handler.BlockNewRequests(handler.BlockNewRequestsTimeoutMs)) {
                return true;
            }

            // Release claims made before self-removing so that other threads waiting on those channels are unblocked promptly.
            handler.ResetAndReleaseBlocks();
            // The session handler is also a FunctionalRequestHandler, so it gets the functional
            // wording.
            string reason = handler is FunctionalRequestHandler
                ? "The previous request has not managed to send within the block request timeout."
                : "Timed out waiting for previous request to StartRequest.";
            exception = log.privateLog.Warn(new CommunicationChannelAccessRefusedException(handler.Request.AI.TA, handler.Request.AI.TAType, reason));
            return false;
        }

        /// <summary>
        /// For session handling where the .bdx file has undefined AI. Send diagnostic session control with 00 00 address.
        /// </summary>
        /// <returns>
        /// A <see cref="RequestHandler"/>.
        /// </returns>
        public RequestHandler GetPhysicalHandlerForSessionHandling(MessageRequest request, IReceiver receiver, bool useShortBlockTimeoutForTest = false) {
            using (log.privateLog.TraceMethod()) {
                log.privateLog.Trace("Trying to get physical Requesthandler(0x{0:X2}).", request.AI.TA);

                //First try to discover if we have created a physical handler for TAs 0000
                Exception ex;
                // acquireGate is true because no caller further up acquires the send gate on this
                // path.
                var handler = GetPhysicalRequestHandlerWithoutAllConditions(request, receiver, out ex, acquireGate: true, useShortBlockTimeout: useShortBlockTimeoutForTest);
                if (handler != null) {
                    agencies.ThankYou(request.AI.TAType, request.AI.TA);
                }
                return handler;
            }
        }


        /// <summary>
        /// Books the channel in agencies with a priority and a duration. The returned context
        /// identifies the booking and must be passed back to UnReserve.
        /// </summary>
        public WaitHandle Reserve(TAType taType, ushort ta, int priority, uint durationMs, out int context) {
            log.privateLog.Trace($"Reserving. {taType} address: 0x{ta:x2}, Priority: {priority}.");
            return agencies.Book(taType, ta, priority, durationMs, out context);
        }

        /// <summary>
        /// context must be the value returned by the matching Reserve call.
        /// </summary>
        public void UnReserve(TAType taType, ushort ta, int context) {
            log.privateLog.Trace($"Unreserving. {taType} address: 0x{ta:x2} Context: {context}.");
            agencies.Cancel(taType, ta, context);
        }

        /// <summary>
        /// Subscribed to the HandlerIdle event of every handler created here. It wakes the agencies
        /// queue for the functional channel or for the idle physical handler's address.
        /// </summary>
        public void HandlerIdle(RequestHandler handler)
        {
            if (handler is FunctionalRequestHandler)
            {
                agencies.NotifyFunctional();
            }
            else if (handler is PhysicalRequestHandler physical)
            {
                agencies.NotifyPhysical(physical.PhysicalAddress);
            }
        }

        /// <summary>
        /// The AI is registered with flow control before the data is passed to the network layer.
        /// </summary>
        public void SendRequest(MessageType messageType, AI ai, byte[] messageData, uint length) {
            CheckFlowControl(ai);
            networkLayer.USData.Request(messageType, ai, messageData, length);
        }

        /// <summary>
        /// Null when the network layer does not implement IReadErrorable.
        /// </summary>
        public IReadErrorable ReadErrorable => networkLayer as IReadErrorable;

        /// <summary>
        /// Fans out a received message in this order: session handling, the physical handler keyed
        /// by the sender address ai.SA, the session functional handler, and the normal functional
        /// handler. The functional handlers see every indication whatever its address, but only
        /// while functionalHandler exists.
        /// </summary>
        public void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp) {
            using (log.privateLog.TraceMethod()) {
                log.privateLog.Trace($"Got Indication({ai}). Result: {result}.");
                sessionHandling?.Indication(messageType, ai, result);
                (GetPhysicalHandler(ai.SA) as IReceiver)?.Indication(messageType, ai, messageData, length, result, timestamp);

                // The field is read once into a local, so the checks and calls below all use the
                // same handler.
                var handler = functionalHandler;
                if (handler != null) {
                    FunctionalRequestHandler sessionHandler;
                    using (_syncObject.EnterScope()) {
                        // The session handler is read between EnterAndWait and Leave, which lets
                        // IndicationControl hold this thread at that point.
                        IndicationControl.EnterAndWait();
                        sessionHandler = sessionFunctionalHandler;
                        IndicationControl.Leave();
                    }

                    // The session handler receives the indication before the normal functional
                    // handler.
                    sessionHandler?.Indication(messageType, ai, messageData, length, result, timestamp);
                    handler.Indication(messageType, ai, messageData, length, result, timestamp);
                }

                // Here CheckFlowControl receives ai.Swap(), whereas SendRequest passes its
                // outgoing AI unchanged.
                CheckFlowControl(ai.Swap());
            }
        }

        /// <summary>
        /// Session handling sees every confirm first. Functional confirms then go to the session
        /// handler when one exists and otherwise to functionalHandler. Physical confirms are looked
        /// up by ai.TA, the target of the request that was sent, unlike Indication, which uses
        /// ai.SA.
        /// </summary>
        public void Confirm(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception) {
            using (log.privateLog.TraceMethod()) {
                log.privateLog.Trace($"Got Confirm({ai}). Result: {result}.");

                sessionHandling.RequestConfirm(messageType, ai, result);

                IReceiver handler;
                if (ai.TAType == TAType.Functional) {
                    using (_syncObject.EnterScope()) {
                        handler = sessionFunctionalHandler ?? functionalHandler;
                    }
                }
                else {
                    handler = GetPhysicalHandler(ai.TA);
                }
                if (handler != null) {
                    handler.Confirm(messageType, ai, result, timestamp, exception);
                }
                else {
                    log.privateLog.Trace($"No handler for received Confirm({ai}).");
                }
            }
        }

        /// <summary>
        /// A first-frame indication goes to the physical handler keyed by ai.SA and to
        /// functionalHandler. Unlike Indication, it is not passed to the session functional handler
        /// or to sessionHandling.
        /// </summary>
        public void IndicationFF(MessageType messageType, AI ai, uint length, uint timestamp) {
            using (log.privateLog.TraceMethod()) {
                log.privateLog.Trace($"Got IndicationFF({ai}).");
                (GetPhysicalHandler(ai.SA) as IReceiver)?.IndicationFF(messageType, ai, length, timestamp);

                // The local copy shadows the field, so the null check and the call use the same
                // instance.
                var functionalHandler = this.functionalHandler;
                if (functionalHandler != null) {
                    functionalHandler.IndicationFF(messageType, ai, length, timestamp);
                }
            }
        }

        /// <summary>
        /// This and the next two forwarders do nothing when AutomaticallyHandleTesterPresent is
        /// false.
        /// </summary>
        public void DiagnosticSessionControlConfirm(MessageType messageType, AI ai, SessionType sessionType, bool suppressPositiveAnswer)
        {
            if (AutomaticallyHandleTesterPresent)
            {
                sessionHandling.DiagnosticSessionControlConfirm(messageType, ai, sessionType, suppressPositiveAnswer);
            }
        }

        public void DiagnosticSessionControlIndicationFromPhysicalRequest(MessageType messageType, AI ai, SessionType sessionType, bool suppressPositiveAnswer) {
            if (AutomaticallyHandleTesterPresent)
            {
                sessionHandling.DiagnosticSessionControlIndicationFromPhysicalRequest(messageType, ai, sessionType, suppressPositiveAnswer);
            }
        }

        public void EcuResetConfirm(MessageType messageType, AI ai) {
            if (AutomaticallyHandleTesterPresent)
            {
                sessionHandling.EcuResetConfirm(messageType, ai);
            }
        }

        /// <summary>
        /// Public entry that uses the normal block timeouts.
        /// </summary>
        public RequestHandler ReserveSessionRequestHandler(MessageRequest request, IReceiver receiver)
        {
            return ReserveSessionRequestHandler(request, receiver, useShortBlockTimeoutForTest: false);
        }

        /// <summary>
        /// Functional path: set the waiting flag, refuse if a session handler already exists, and
        /// make sure functionalHandler exists. Then wait to block new functional requests outside
        /// the lock, create the session handler, and hand it the functional synchronization. Last,
        /// take its send gate and undo everything if that fails. The finally block clears the flag
        /// on every exit, including the early null return.
        /// </summary>
        internal RequestHandler ReserveSessionRequestHandler(MessageRequest request, IReceiver receiver, bool useShortBlockTimeoutForTest)
        {
            try {
                RequestHandler sessionHandler = null;
                if (request.AI.TAType == TAType.Functional)
                {
                    // Set before the lock is taken, so a concurrent blocking functional request is
                    // refused from this point on.
                    isSessionControlWaiting = true;

                    FunctionalRequestHandler existingHandler;
                    using (_syncObject.EnterScope()) {
                        if (sessionFunctionalHandler != null) {
                            // Only one session functional handler can exist at a time; the second
                            // reservation gets null.
                            log.Fatal(new Exception("Session functional handler already busy."));
                            return null;
                        }

                        if (functionalHandler == null) {
                            // No diagnostic has been sent, we need a set up handler so that new requests are blocked.
                            CreateFunctionalHandler(request, null);
                            // The new handler was built from the session request with a null
                            // receiver, and ResetRequest is called on it right away.
                            functionalHandler.ResetRequest();
                        }

                        existingHandler = functionalHandler;
                    }

                    // If blocking fails, sessionHandler stays null and null is returned without
                    // creating a session handler.
                    if (useShortBlockTimeoutForTest ? existingHandler.BlockNewFunctionalRequests(0) : existingHandler.BlockNewFunctionalRequests()) {
                        using (_syncObject.EnterScope()) {
                            sessionFunctionalHandler = new FunctionalRequestHandler(request, receiver, this,
                                linkControlTransmissionPauseHandler.CheckForTransitionBaudrateAndConfirmation,
                                linkControlTransmissionPauseHandler.ConfirmTransitionBaudrateIfNeeded, "Session");
                            // Its going idle wakes the requests queued for the functional channel, as the other handlers' does.
                            sessionFunctionalHandler.HandlerIdle += HandlerIdle;
                            // The functional synchronization moves from the normal handler to the
                            // session handler.
                            functionalHandler.MoveFunctionalSynchronization(sessionFunctionalHandler);
                            sessionHandler = sessionFunctionalHandler;
                        }

                        // Acquire the send gate only after the lock is released, to avoid deadlocks
                        if (!sessionHandler.BlockNewRequests()) {
                            // On gate failure, the claims are released and
                            // FreeSessionRequestHandler disposes the handler and clears the field,
                            // so a later reservation can try again.
                            sessionHandler.ResetAndReleaseBlocks();
                            FreeSessionRequestHandler(sessionHandler);
                            sessionHandler = null;
                        }
                    }
                }
                else
                {
                    // Physical session requests use the physical handler for the address, with the
                    // send gate acquired there.
                    sessionHandler = GetPhysicalHandlerForSessionHandling(request, receiver);
                }

                return sessionHandler;
            } finally {
                isSessionControlWaiting = false;
            }
        }

        /// <summary>
        /// Acts only when handler is the current session functional handler. Any other handler,
        /// physical ones included, is left untouched.
        /// </summary>
        public void FreeSessionRequestHandler(RequestHandler handler) {
            using (_syncObject.EnterScope()) {
                if ((sessionFunctionalHandler != null) && ReferenceEquals(sessionFunctionalHandler, handler)) {
                    sessionFunctionalHandler.Dispose();
                    sessionFunctionalHandler = null;
                }
            }
        }

        internal SessionControl GetActiveSessionHandling(AI ai) {
            return sessionHandling.GetActiveSessionHandling(ai);
        }

        internal static void ResetCoordinators() {
            foreach (var coordinator in coordinators.Values) {
                coordinator.Dispose();
            }
            coordinators.Clear();
        }

        /// <summary>
        /// Besides the Check.Ensure call, Dictionary.Add throws ArgumentException for a key that is
        /// already present.
        /// </summary>
        private static void NewInstance(ICommunicationServices networkLayerHandler, TorronixCoordinator coordinator) {
            Check.Ensure(log, !coordinators.ContainsKey(networkLayerHandler),
                "Attempt to create a second coordinator for the same network layer handler.");
            coordinators.Add(networkLayerHandler, coordinator);
        }

        /// <summary>
        /// Runs a diagnostic request with no data through the full GetRequestHandler path
        /// (admission, lock, send gate). It then releases the blocks at once and returns the
        /// handler. The result is null when no coordinator is registered for networkLayer or access
        /// is refused.
        /// </summary>
        internal static RequestHandler PeekHandler(ICommunicationServices networkLayer, AI ai) {
            var request = new MessageRequest(MessageType.Diagnostics, ai, null, 0, false, new TimingParameters(true));
            RequestHandler handler = null;
            TorronixCoordinator coordinator;
            if (coordinators.TryGetValue(networkLayer, out coordinator)) {
                handler = coordinator.GetRequestHandler(request, null, false);
                handler?.ResetAndReleaseBlocks();
            }
            return handler;
        }

        /// <summary>
        /// Null when no coordinator is registered for the network layer.
        /// </summary>
        internal static SessionControl GetActiveSessionHandling(ICommunicationServices networkLayer, AI ai) {
            SessionControl result = null;
            TorronixCoordinator coordinator;
            if (coordinators.TryGetValue(networkLayer, out coordinator)) {
                result = coordinator.GetActiveSessionHandling(ai);
            }
            return result;
        }

        private static void DisposedInstance(ICommunicationServices networkLayerHandler) {
            coordinators.Remove(networkLayerHandler);
        }

        /// <summary>
        /// Both callers hold _syncObject. The new handler is built with the request, so it needs no
        /// SetRequest.
        /// </summary>
        private void CreateFunctionalHandler(MessageRequest request, IReceiver receiver) {
            functionalHandler = new FunctionalRequestHandler(request, receiver, this,
                linkControlTransmissionPauseHandler.CheckForTransitionBaudrateAndConfirmation,
                linkControlTransmissionPauseHandler.ConfirmTransitionBaudrateIfNeeded);
            functionalHandler.HandlerIdle += HandlerIdle;
        }

        /// <summary>
        /// Callers check ContainsKey first, because Dictionary.Add throws on an address that
        /// already has a handler.
        /// </summary>
        private PhysicalRequestHandler CreatePhysicalHandler(MessageRequest request, IReceiver receiver) {
            var handler = new PhysicalRequestHandler(request, receiver, this,
                linkControlTransmissionPauseHandler.CheckForTransitionBaudrateAndConfirmation,
                linkControlTransmissionPauseHandler.ConfirmTransitionBaudrateIfNeeded);
            handler.HandlerIdle += HandlerIdle;
            physicalHandlers.Add(request.AI.TA, handler);
            return handler;
        }

        /// <summary>
        /// Called with _syncObject held. It refuses when any physical handler is unavailable. A
        /// first handler is created directly and, when blocking is asked for, must block with a
        /// zero wait. An existing handler must be available and is then rebound with SetRequest.
        /// With blocking asked for, it is also refused during session control.
        /// </summary>
        private RequestHandler GetFunctionalRequestHandler(MessageRequest request, IReceiver receiver, out Exception exception, bool blockNewRequests) {
            log.privateLog.Trace("Trying to get functional RequestHandler.");

            exception = null;

            // Functional and physical traffic exclude each other. An unavailable physical handler
            // blocks every functional request.
            if (AnyOngoingPhysicalRequest()) {
                exception = new CommunicationChannelAccessRefusedException(request.AI.TA, request.AI.TAType, "There are ongoing physical requests.");
                return null;
            }

            if (functionalHandler == null) {
                CreateFunctionalHandler(request, receiver);
                if (blockNewRequests && !functionalHandler.BlockNewFunctionalRequests(0)) {
                    exception = log.privateLog.Warn(new CommunicationChannelBusyException(request.AI.TA, request.AI.TAType));
                    return null;
                }
            }
            else {
                if (blockNewRequests) {
                    // Session control goes first, before we zeroed out the timing parameters.
                    if (isSessionControlWaiting || sessionFunctionalHandler != null || !IsHandlerAvailable(functionalHandler) || !functionalHandler.BlockNewFunctionalRequests(0)) {
                        exception = log.privateLog.Warn(new CommunicationChannelBusyException(request.AI.TA, request.AI.TAType));
                        return null;
                    }
                }
                else if (!IsHandlerAvailable(functionalHandler)) {
                    exception = log.privateLog.Warn(new CommunicationChannelBusyException(request.AI.TA, request.AI.TAType));
                    return null;
                }

                log.privateLog.Trace("Functional RequestHandler is available.");
                functionalHandler.SetRequest(request, receiver);
            }

            return functionalHandler;
        }

        /// <summary>
        /// FirstOrDefault on the dictionary yields a default KeyValuePair whose Value is null when
        /// every handler is available, which is why Value is checked.
        /// </summary>
        private bool AnyOngoingPhysicalRequest() {
            var physicalRequestHandler = physicalHandlers.FirstOrDefault(
                physicalRequestHandler => !IsHandlerAvailable(physicalRequestHandler.Value));
            if (physicalRequestHandler.Value != null) {
                log.privateLog.Debug("Ongoing Physical request at channel: {0}", physicalRequestHandler.Key);
                return true;
            }

            return false;
        }


        private RequestHandler GetPhysicalRequestHandler(MessageRequest request, IReceiver receiver, out Exception exception) {
            return GetPhysicalRequestHandler(request, receiver, false, out exception);
        }

        /// <summary>
        /// An unavailable functional handler refuses every physical request. The count of
        /// unavailable physical handlers is checked against the limit before the handler is created
        /// or reused.
        /// </summary>
        private RequestHandler GetPhysicalRequestHandler(MessageRequest request, IReceiver receiver, bool ignoreMaxNumberOfSimultaneousHandlers, out Exception exception) {
            log.privateLog.Trace("Trying to get physical Requesthandler(0x{0:X2}).", request.AI.TA);

            if ((functionalHandler != null) && !IsHandlerAvailable(functionalHandler)) {
                exception = log.privateLog.Warn(new CommunicationChannelAccessRefusedException(request.AI.TA, request.AI.TAType, "There is an ongoing functional request."));
                return null;
            }

            // Example: with the default limit of 5 and five unavailable physical handlers, the
            // count is 5 >= 5, so a request to any address is refused with
            // SimultaneousPhysicalRequestsMaxException.
            if (!ignoreMaxNumberOfSimultaneousHandlers && GetNumberOfBusyHandlers() >= SimultaneousPhysicalRequestsMax) {
                exception = log.privateLog.Warn(new SimultaneousPhysicalRequestsMaxException(request.AI.TA, SimultaneousPhysicalRequestsMax));
                return null;
            }

            // No gate here, because GetRequestHandler acquires the send gate itself after leaving
            // the lock.
            return GetPhysicalRequestHandlerWithoutAllConditions(request, receiver, out exception, acquireGate:false, useShortBlockTimeout: false);
        }

        /// <summary>
        /// Creates a handler for a new address, or reuses the existing one only if it is available.
        /// A reused handler is rebound to the request, and a new one already carries it. When
        /// acquireGate is true, a gate timeout resets the handler's request and returns null.
        /// </summary>
        private RequestHandler GetPhysicalRequestHandlerWithoutAllConditions(MessageRequest request, IReceiver receiver, out Exception exception,
            bool acquireGate, bool useShortBlockTimeout)
        {
            exception = null;
            PhysicalRequestHandler handler;
            var ta = request.AI.TA;

            using (_syncObject.EnterScope())
            {

                if (!physicalHandlers.ContainsKey(ta))
                {
                    handler = CreatePhysicalHandler(request, receiver);
                }
                else
                {
                    handler = physicalHandlers[request.AI.TA];
                    if (!IsHandlerAvailable(handler))
                    {
                        exception = log.privateLog.Warn(new CommunicationChannelBusyException(request.AI.TA, request.AI.TAType));
                        return null;
                    }

                    log.privateLog.Trace("Physical RequestHandler(0x{0:X2}) is available.", request.AI.TA);
                    handler.SetRequest(request, receiver);
                }
            }

            if (acquireGate)
            {
                if (!handler.BlockNewRequests(useShortBlockTimeout ? 0 : handler.BlockNewRequestsTimeoutMs))
                {
                    // The handler stays in physicalHandlers; only its request is reset.
                    handler.ResetRequest();
                    exception = log.privateLog.Warn(new CommunicationChannelAccessRefusedException(request.AI.TA, request.AI.TAType, "Timed out waiting for previous request to StartRequest."));
                    return null;
                }
            }
            return handler;
        }

        /// <summary>
        /// A handler counts as available only when it is started and not busy. A handler that is
        /// not yet started counts as busy for the physical limit and for the functional exclusion.
        /// </summary>
        private static bool IsHandlerAvailable(RequestHandler handler) {
            return handler.IsStarted && !handler.IsBusy;
        }

        /// <summary>
        /// The count is cast to ushort to match SimultaneousPhysicalRequestsMax.
        /// </summary>
        private ushort GetNumberOfBusyHandlers() {
            return (ushort) physicalHandlers.Values.Count(h => !IsHandlerAvailable(h));
        }

        /// <summary>
        /// No-op when AutomaticFlowControl is off or the network layer offers no flow control.
        /// </summary>
        private void CheckFlowControl(AI ai) {
            if (AutomaticFlowControl && flowControl != null) {
                flowControl.Add(ai);
            }
        }

        /// <summary>
        /// Plain dictionary lookup that returns null for an address with no handler. It is used by
        /// Indication, Confirm and the physical statistics indexer.
        /// </summary>
        private RequestHandler GetPhysicalHandler(ushort physicalAddress) {
            PhysicalRequestHandler handler;
            if (physicalHandlers.TryGetValue(physicalAddress, out handler)) {
                return handler;
            }

            log.privateLog.Trace("Could not find physical RequestHandler(0x{0:X2}).", physicalAddress);
            return null;
        }

        Lock INetworkLayerProvider.syncObject => _syncObject;
        public LoggingSemaphore FunctionalSynchronization => functionalSynchronization;

        public FifoGate RequestSynchronization => requestSynchronization;

        private uint GetLinkControlTransmissionPauseMs() => LinkControlTransmissionPauseMs;

        /// <summary>
        /// Each read builds a new view, and that view reads the handlers' statistics only when its
        /// members are accessed.
        /// </summary>
        public IIso15765Statistics Statistics => new CoordinatorStatistics(this);

        private class CoordinatorStatistics : IIso15765Statistics
        {
            private readonly TorronixCoordinator coordinator;

            public CoordinatorStatistics(TorronixCoordinator coordinator)
            {
                this.coordinator = coordinator;
            }

            public IIso15765PhysicalStatistics PhysicalStatistics => new PhysicalStatistics(coordinator);

            public IIso15765ChannelStatistics FunctionalStatistics
            {
                get
                {
                    // Without a functional handler, a fresh empty ChannelStatistics is returned
                    // instead of null; otherwise the handler's statistics are cloned.
                    var handler = coordinator.functionalHandler;
                    if (handler != null)
                    {
                        return handler.Statistics.Clone();
                    }

                    return new RequestHandler.ChannelStatistics();
                }
            }
        }

        private class PhysicalStatistics : IIso15765PhysicalStatistics
        {
            private readonly TorronixCoordinator coordinator;

            internal PhysicalStatistics(TorronixCoordinator coordinator)
            {
                this.coordinator = coordinator;
            }

            /// <summary>
            /// An address with no handler gives a fresh empty ChannelStatistics rather than null.
            /// </summary>
            public IIso15765ChannelStatistics this[ushort physicalAddress]
            {
                get
                {
                    RequestHandler handler = coordinator.GetPhysicalHandler(physicalAddress);
                    if (handler != null)
                    {
                        return handler.Statistics.Clone();
                    }

                    return new RequestHandler.ChannelStatistics();
                }
            }
        }

        public bool ReconnectIfBusOff() {
            // False when the network layer does not implement IBussOffHandler; otherwise its
            // result is returned.
            return networkLayer is IBussOffHandler busOffHandler && busOffHandler.ReconnectIfBusOff();
        }

        public void ConcludeFunctionalRequestHandler()
        {
            // No-op when no functional handler has been created.
            functionalHandler?.ConcludeByFiringP2Timer();
        }

        /// <summary>
        /// Gets the number of requests currently waiting to be granted access by this coordinator.
        /// </summary>
        public int QueueCount => agencies?.Count ?? 0;

        /// <summary>
        /// Waits until the coordinator's request queue changes (a request is granted or cancelled), or until
        /// the timeout elapses. Returns true if the queue changed, false if the timeout expired first.
        /// </summary>
        public bool WaitForQueueChange(int timeoutMs) => agencies?.QueueChanged.WaitOne(timeoutMs) ?? false;
    }
}
