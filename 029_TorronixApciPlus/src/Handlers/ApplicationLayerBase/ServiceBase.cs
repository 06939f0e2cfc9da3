/*
 * Runs the request and response cycle shared by diagnostic services; each service is known by a
 * service byte si and a positive-response byte ConfirmSI. Request builds a MessageRequest and
 * hands it to a request handler from the coordinator. The network layer then calls back through
 * the IReceiver members, which pass the call on to the virtual Indication, Confirm, IndicationFF
 * and Timeout. Indication sorts each response as positive, negative or malformed and raises
 * Confirm or OnTimeout; the network-layer Confirm raises ReqConfirm. The three events are added,
 * removed and raised while holding the single EventSync lock.
 */
using System;
using System.Threading;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;


namespace Torronix.ApciPlus.Handlers.ApplicationLayerBase
{
    /// <summary>
    /// This class is used for every service implementation and implements the IService interface.
    /// </summary>
    internal abstract class ServiceBase<T> : IService, IServiceBase, ITimingEvent, IReceiver
    {
        /// <summary>
        /// Backing delegate for OnTimeout; this class reads or changes it only while holding
        /// EventSync.
        /// </summary>
        protected TimeoutEvent onTimeout;
        /// <summary>
        /// Supplies the default timing, the request handlers that send messages, and the
        /// application layer used to look up the connection.
        /// </summary>
        internal ICoordinator Coordinator;


        /// <summary>
        /// Written into each outgoing message by GetMessage, matched as the second byte of negative
        /// responses, and stamped into timeout and request-confirm info.
        /// </summary>
        protected byte si;

        /// <summary>
        /// Handlers are invoked while this lock is held, so another thread adding or removing a
        /// handler waits until the running handlers return.
        /// </summary>
        protected Lock EventSync { get; } = new();

        /// <summary>
        /// The match to the si
        /// </summary>
        protected byte ConfirmSI;

        /// <summary>
        /// Tells the session manager that the target in ai, built from its TA and TAType, leaves
        /// the extended session on this application layer's connection; if no connection is found,
        /// nothing happens.
        /// </summary>
        protected void ResetSessionAndSecurityManagers(AI ai)
        {
            var connection = Tea2PlusContext.CommunicationBroker.GetConnection(Coordinator.AppLayer);
            if (connection != null)
            {
                var sessionTarget = new SessionTarget(ai.TA, ai.TAType);
                Tea2PlusContext.SessionManager.LeavingExtendedSession(connection, sessionTarget);
            }
        }

        /// <summary>
        /// Common handler for all services
        /// </summary>
        /// <param name="coordinator">coordinator handling all services</param>
        /// <param name="si">if the service</param>
        /// <param name="confirmSi">if this services positive confirm</param>
        internal ServiceBase(ICoordinator coordinator, byte si, byte confirmSi)
        {
            this.Coordinator = coordinator;
            this.si = si;
            this.ConfirmSI = confirmSi;
        }

        /// <inheritdoc/>
        public byte SI
        {
            get { return si; }
        }

        /// <summary>
        /// Static inside a generic class, so each closed type T gets its own log named after T, and
        /// all services sharing that T share the log.
        /// </summary>
        internal static readonly BothLogs baseLog = new BothLogs(new DoubleLog(typeof(T)));

        protected void FireOnTimeout(TimeoutInfo info)
        {
            // SI is set here as well as in Timeout, so info passed in directly by a subclass still
            // carries this service's identifier.
            info.SI = (ServiceIdentifier)si;
            using (EventSync.EnterScope()) 
            {
                TimeoutEvent handlers = onTimeout;
                if (handlers == null) return;
                handlers(info);
            }
        }

        public event TimeoutEvent OnTimeout
        {
            add
            {
                using (EventSync.EnterScope())
                { onTimeout += value; }
            }
            remove
            {
                using (EventSync.EnterScope())
                { onTimeout -= value; }
            }
        }

        protected void RequestConfirm(ReqConfirmParams parameters)
        {
            using (EventSync.EnterScope())
            {
                var handlers = reqConfirm;
                if (handlers == null) return;
                handlers(parameters);
            }
        }

        protected void ConfirmService(BaseConfirmParams parameters)
        {
            using (EventSync.EnterScope())
            {
                // A missing Confirm listener is traced rather than silently ignored, because the
                // parsed response is dropped in that case.
                if (confirm != null)
                {
                    confirm(parameters);
                }
                else
                {
                    baseLog.privateLog.Trace("No listeners on ConfirmEvent");
                }
            }
        }

        private event ReqConfirmDelegate reqConfirm;
        public event ReqConfirmDelegate ReqConfirm
        {
            add
            {
                using (EventSync.EnterScope())
                { reqConfirm += value; }
            }
            remove
            {
                using (EventSync.EnterScope())
                { reqConfirm -= value; }
            }
        }

        /// <summary>
        /// Event which is triggered when a service confirm is received. The result code will inform if the service execution went ok or not.
        /// </summary>
        event ConfirmDelegate IServiceBase.Confirm
        {
            add
            {
                using (EventSync.EnterScope())
                { baseLog.privateLog.Trace("Confirm registration."); confirm += value; }
            }
            remove
            {
                using (EventSync.EnterScope())
                { baseLog.privateLog.Trace("Confirm unregistration."); confirm -= value; }
            }
        }
        /// <summary>
        /// Backing delegate for the explicitly implemented IServiceBase.Confirm, so subscribers
        /// must go through that interface.
        /// </summary>
        private event ConfirmDelegate confirm;

        /// <inheritdoc/>
        public virtual void Request(BaseRequestParams request, TimingParameters? timingParameters)
        {
            // A call with two arguments binds to this overload rather than the one with defaults,
            // and forwards it with no pre-send callback.
            Request(request, timingParameters, null);
        }
        /// <inheritdoc/>
        public virtual void Request(BaseRequestParams request, TimingParameters? timingParameters = null, Action? beforeSendingRequest = null)
        {
            var address = request.AddressInfo;
            // Extended addressing marks the message as remote diagnostics; otherwise it is sent as
            // plain diagnostics.
            MessageType messageType = address.IsExtensionUsed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics;

            byte[] messageData = request.GetMessage(si);

            // An explicit timingParameters wins; null falls back to the coordinator's
            // DefaultTiming.
            var messageRequest = new MessageRequest(messageType,
                                                address,
                                                messageData,
                                                (uint)messageData.Length,
                                                request.SuppressPositiveResponse,
                                                timingParameters != null ? (TimingParameters)timingParameters : Coordinator.DefaultTiming);



            // A null handler means the request could not be started; the exception given back in
            // its place is thrown, so Request fails at once instead of through OnTimeout.
            var requestHandler = Coordinator.GetRequestHandler(messageRequest, this, out var exception, true);

            if (requestHandler != null)
            {
                // The callback runs only once a handler exists and before StartRequest, so
                // whatever it sets up is in place before any response can arrive.
                beforeSendingRequest?.Invoke();
                requestHandler.StartRequest();
            }
            else
            {
                throw exception;
            }
        }

        internal virtual void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            // Any other network-layer result becomes an ErrorNetworkLayer timeout, and no confirm
            // is raised.
            if (result == Result.Ok)
            {
                BaseConfirmParams? confirmParams = null;

                // Service specific handling, create specific confirm params
                if (messageData[0] == ConfirmSI)
                {
                    // Any exception while a subclass parses the positive response turns into a
                    // data-format timeout instead of a confirm; Result, AddressInfo and SI are
                    // filled in here, so overrides need not set them.
                    try
                    {
                        confirmParams = HandlePositiveIndication(messageType, ai, messageData, length, result, timestamp);
                        confirmParams.Result = Torronix.ApciPlus.Communication.ApplicationLayerBase.Result.Positive;
                        confirmParams.AddressInfo = ai;
                        confirmParams.SI = messageData[0];
                    }
                    catch (Iso14229ConfirmParametersConstructionError parseException)
                    {
                        this.Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, parseException);
                        return;
                    }
                    catch (Exception unexpectedException)
                    {
                        this.Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, unexpectedException);
                        return;
                    }
                }
                else if (messageData[0] == 0x7F && messageData[1] == si)
                {
                    confirmParams = new NegativeConfirmParams(ai, messageData);
                }
                else //unknown response message
                {
                    // Neither form matched; the first length bytes are written in hex into the
                    // exception, which is reported as a timeout and then logged.
                    CommunicationException ex = new CommunicationException(CommunicationProblem.MessageDataFormatError,
                        $"received messageData:{ByteArray.Format("{0:X2} ", messageData, (int)length)}");
                    Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, ex);
                    baseLog.Error(ex);
                    return;
                }
                // Every branch that reaches here has assigned confirmParams, and the assert
                // records that.
                Check.NotNull.Assert(baseLog, confirmParams, "Confirm parameters is null");
                ConfirmService(confirmParams);
            }
            else
            {
                CommunicationException ex = new CommunicationException(CommunicationProblem.NetworkLayerError, string.Format("NetworkLayer returned result: {0}", result.ToString()));
                Timeout(TimeoutType.ErrorNetworkLayer, ai, ex);
                baseLog.Error(ex);
            }
        }

        /// <summary>
        /// Default for services whose response carries no data: only the response SI is kept.
        /// Overrides parse the payload and may throw to mark the response as malformed.
        /// </summary>
        internal virtual BaseConfirmParams HandlePositiveIndication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            // will only be called on non negative confirms
            return new BaseConfirmParams(ai, messageData[0], Torronix.ApciPlus.Communication.ApplicationLayerBase.Result.Positive, null);
        }

        /// <summary>
        /// Ignored by default; a subclass overrides it to react to this callback.
        /// </summary>
        internal virtual void IndicationFF(MessageType messageType, AI ai, uint length, uint timestamp)
        {
            return;
        }

        /// <summary>
        /// Used both for timeouts reported by the network layer and for response errors found in
        /// Indication; both reach listeners through OnTimeout.
        /// </summary>
        internal virtual void Timeout(TimeoutType reason, AI ai, Exception exceptionObject)
        {

            var timeoutInfo = new TimeoutInfo();
            timeoutInfo.SDU = ai;
            timeoutInfo.TimeoutType = reason;
            timeoutInfo.exception = exceptionObject;
            timeoutInfo.SI = (ServiceIdentifier)si;
            FireOnTimeout(timeoutInfo);
        }

        /// <summary>
        /// Ok maps to a positive ReqConfirm. Any other result maps to a negative one carrying an
        /// Iso15765NetworkLayerException that wraps the result, address, si and inner exception.
        /// </summary>
        internal virtual void Confirm(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception)
        {
            using var methodLogger = baseLog.privateLog.TraceMethod("Confirm - NwLayer");
            ReqConfirmParams rcp;
            if (result == Result.Ok)
            {
                rcp = new ReqConfirmParams(ai, si, Torronix.ApciPlus.Communication.ApplicationLayerBase.Result.Positive);
            }
            else
            {
                rcp = new ReqConfirmParams(ai, si, Torronix.ApciPlus.Communication.ApplicationLayerBase.Result.Negative,
                              new Iso15765NetworkLayerException(Iso15765NetworkLayerPrimitive.Confirm, result, ai, si, exception));
            }
            RequestConfirm(rcp);
        }

        /// <summary>
        /// Wraps the failure with this service's si, passes it to the private error log and returns
        /// that call's result, so a caller can log and throw in one step.
        /// </summary>
        protected Exception LogError(Iso15765NetworkLayerPrimitive primitive, Result result, AI ai, Exception inner)
        {
            return baseLog.privateLog.Error(new Iso15765NetworkLayerException(primitive, result, ai, si, inner));
        }

        /// <summary>
        /// The explicit IReceiver members only forward to the internal virtual methods, so
        /// subclasses override those and never the interface itself.
        /// </summary>
        void IReceiver.Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            Indication(messageType, ai, messageData, length, result, timestamp);
        }

        void IReceiver.Confirm(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception)
        {
            Confirm(messageType, ai, result, timestamp, exception);
        }

        void IReceiver.IndicationFF(MessageType messageType, AI ai, uint length, uint timestamp)
        {
            IndicationFF(messageType, ai, length, timestamp);
        }

        void IReceiver.Timeout(TimeoutType reason, AI ai, Exception exceptionObject)
        {
            Timeout(reason, ai, exceptionObject);
        }
    }
}
