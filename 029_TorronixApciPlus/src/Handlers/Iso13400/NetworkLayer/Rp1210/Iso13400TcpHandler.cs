namespace Torronix.ApciPlus.Handlers.Iso13400.NetworkLayer.Rp1210
{
    using System;
    using System.Linq;
    using System.Net;
    using Torronix.ApciPlus.Communication;
    using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
    using Torronix.ApciPlus.DoIP;
    using Torronix.ApciPlus.DoIP.Iso13400;
    using Torronix.ApciPlus.DoIP.Iso13400.Messages;
    using Torronix.ApciPlus.Handlers.Common.RP1210;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Rp1210;
    using Torronix.ApciPlus.Tea2Plus;
    using Torronix.ApciPlus.Utilities;

    /// <summary>
    /// DoIP (ISO 13400) through an adapter that holds the TCP connection to the DoIP entity itself
    /// and passes DoIP messages over its RP1210 client: each message read is a four-byte timestamp
    /// followed by one DoIP message, each message sent is one DoIP message. Routing activation,
    /// authentication, alive checks and diagnostic message acknowledgements are handled as over a
    /// socket (see <see cref="Iso13400TesterCarrier"/>).
    /// </summary>
    internal class Iso13400TcpHandler : Rp1210Handler, IIso13400NetworkLayer, IIso13400Tcp, IMonitorable, IDisposable
    {
        private static readonly BothLogs Log = new(new DoubleLog(typeof(Iso13400TcpHandler)));

        /// <summary>
        /// Bytes read per RP1210 message: the timestamp and one DoIP message.
        /// </summary>
        private const int ReadBufferSize = 5000;

        /// <summary>
        /// A read of this many bytes or fewer holds no DoIP message and is dropped in
        /// HandleMessage.
        /// </summary>
        private const int TimestampLength = 4;

        /// <summary>
        /// Holds each sent diagnostic message by address pair, so exactly one confirmation is
        /// raised: by the ack, a failed send or a receive error, whichever removes it first.
        /// </summary>
        private readonly ConfirmationCoordinator confirmationCoordinator = new(Log);
        private readonly BothLogs trafficLog;
        private RoutingActivationResponse? routingActivationResponse;
        private RoutingActivator? routingActivator;
        private bool isClosed;

        public Iso13400TcpHandler(IConnectionInfo rp1210Info, IAdapter adapter)
            : base(rp1210Info, adapter, null, Log)
        {
            trafficLog = new BothLogs(new DoubleLog(ApplicationLog.GetDoipCommunicationLoggerName(rp1210Info.Connection)));
            Rp1210Manager.Register(rp1210Info.Carrier as IRp1210Connection, adapter, this);
            // The receive thread runs before routing activation starts, so the activation response
            // can be read.
            StartReceiveThread();
            if (Iso13400TesterCarrier.SkipRoutingActivation)
            {
                TcpActivated?.Invoke();
            }
            else
            {
                StartRoutingActivator(RoutingActivationType.Default, AuthenticationCondition);
            }
        }

        #region IIso13400NetworkLayer

        public event IndicationDelegate? Indication;

        public event ConfirmDelegate? Confirm;

        /// <summary>
        /// False once disposed, even while the RP1210 client still reports a connection.
        /// </summary>
        public bool IsConnected => !isClosed && (rp1210Info?.IsConnected ?? false);

        /// <summary>
        /// A new snapshot on every read; before any activation response the code is NoResponse.
        /// </summary>
        public IHardwareStatus HardwareStatus => new DoipHardwareStatus(IsConnected, RemoteIpAddress,
            routingActivationResponse?.ResponseCode ?? RoutingActivationResponseCode.NoResponse);

        public void Request(ushort sa, ushort ta, DoIp_TaType taType, byte[] messageData, uint length)
        {
            using (Log.privateLog.Method("Request"))
            {
                // A mismatch is only logged; the message is still sent with the given TA.
                if (Iso13400Utility.GetTaType(ta) != taType)
                {
                    Log.privateLog.Warn(string.Format("Invalid combination TA (0x{0:X4}) and TAtype ({1}).", ta, taType));
                }
                // Only the first length bytes of messageData are sent; a length beyond the array
                // sends the whole array.
                var message = new DiagnosticMessage(sa, ta, messageData.Take((int)length));
                // Registered before the send, so an acknowledgement that comes back quickly finds
                // its entry.
                confirmationCoordinator.Add(message.SourceAddress, message.TargetAddress);
                trafficLog.Traffic(new DoipSendMessage(message.Bytes));
                // The positive or negative acknowledgement of the entity confirms the request;
                // only a failed send is confirmed from here.
                SendMessageAsync(new DoipTxMsg(message.Bytes, message));
            }
        }

        #endregion

        #region IIso13400Tcp

        public event Iso13400TesterCarrier.RoutingActivationResponseDelegate? RoutingResponse;

        public event Iso13400TesterCarrier.AuthenticationResponseDelegate? AuthenticationResponse;

        public event Action? TcpActivated;

        /// <summary>
        /// With SkipRoutingActivation set only the connection counts; otherwise the last activation
        /// response must report success.
        /// </summary>
        public bool IsActivated => IsConnected && (Iso13400TesterCarrier.SkipRoutingActivation ||
            routingActivationResponse?.ResponseCode == RoutingActivationResponseCode.RoutingSuccessfullyActivated);

        public void StartRoutingActivator(RoutingActivationType initialRoutingActivationType)
        {
            StartRoutingActivator(initialRoutingActivationType, AuthenticationCondition);
        }

        public void SendRoutingActivation(RoutingActivationType routingActivationType)
        {
            SendDoipMessage(new RoutingActivationRequest(GetTesterAddress(), routingActivationType).Bytes);
        }

        public void SendAuthenticationRequest(SecurityAccessType securityAccessType, byte[] securityData)
        {
            SendDoipMessage(new AuthenticationRequest(GetTesterAddress(), securityAccessType, securityData).Bytes);
        }

        #endregion

        public override TimeMonitor Monitor => baseMonitor;

        public void Dispose()
        {
            // Repeated calls return at once.
            if (isClosed)
            {
                return;
            }
            // Set first so IsConnected is false before the activator and the receive thread are
            // stopped.
            isClosed = true;
            if (routingActivator != null)
            {
                routingActivator.Stop();
                routingActivator = null;
            }
            StopReceiveThread();
            Rp1210Manager.Unregister(this);
        }

        /// <summary>
        /// The DoIP entity's address as given in the connection's settings, if any.
        /// </summary>
        private IPAddress RemoteIpAddress =>
            (rp1210Info?.Connection?.Settings?.CommunicationSettings as IIpCommunicationSettings)?.RemoteIpAddresses?.FirstOrDefault()
            ?? IPAddress.None;

        /// <summary>
        /// Never when authentication at missing authentication is off, else OnlyAtReservedOem when
        /// that flag is set, else Always; read anew on each use.
        /// </summary>
        private static AuthenticationCondition AuthenticationCondition =>
            !Iso13400TesterCarrier.PerformAuthenticationAtMissingAuthentication ? AuthenticationCondition.Never
            : Iso13400TesterCarrier.AuthenticationOnlyIfReservedOemSet ? AuthenticationCondition.OnlyAtReservedOem
            : AuthenticationCondition.Always;

        private void StartRoutingActivator(RoutingActivationType initialRoutingActivationType, AuthenticationCondition authenticationCondition)
        {
            routingActivator = RoutingActivator.Start(this, initialRoutingActivationType, authenticationCondition);
        }

        private ushort GetTesterAddress()
        {
            return ConnectionToAddress<TesterAddress>.Instance.Get(rp1210Info.Connection);
        }

        /// <summary>
        /// Synchronous send for control messages: a failure is thrown to the caller, whereas
        /// Request reports failures through Confirm.
        /// </summary>
        private void SendDoipMessage(byte[] data)
        {
            trafficLog.Traffic(new DoipSendMessage(data));
            RequestResult result = SendMessage(new DoipTxMsg(data, null));
            if (result.Exception != null)
            {
                throw result.Exception;
            }
        }

        protected override byte[] GetReadBuffer()
        {
            return new byte[ReadBufferSize];
        }

        protected override void HandleMessage(byte[] data, int size)
        {
            // A read of only a timestamp or less holds no DoIP message; e.g. size 4 is dropped,
            // size 12 passes 8 bytes from offset 4.
            if (size <= TimestampLength)
            {
                return;
            }
            trafficLog.Traffic(new DoipRp1210RcvMessage(data, size, timestampweight));
            // Data the factory cannot turn into a message comes back as null and is dropped.
            var message = DoipMessageFactory.CreateMessage(data, TimestampLength, (uint)(size - TimestampLength));
            if (message != null)
            {
                DispatchMessage(message);
            }
        }

        protected override void SendMessageAsyncComplete(RequestResult result, Rp1210TxMsg msg)
        {
            // Only failed sends of diagnostic messages are confirmed here; control messages carry
            // no message. A false Remove means an ack has already confirmed the send.
            if (result.TransferStatus != TransferStatus.Complete &&
                msg is DoipTxMsg { Message: DiagnosticMessage sent } &&
                confirmationCoordinator.Remove(sent.SourceAddress, sent.TargetAddress))
            {
                NotifyConfirm(sent.SourceAddress, sent.TargetAddress, DoIp_Result.Error, result.Exception);
            }
        }

        protected override void HandleReceiveError(Exception exception)
        {
            // The read thread has ended, so no acknowledgement can arrive for what is pending.
            foreach (var addressPair in confirmationCoordinator.RemoveAll())
            {
                NotifyConfirm(addressPair.Tester, addressPair.Server, DoIp_Result.Error, exception);
            }
        }

        private void DispatchMessage(DoipMessageBase message)
        {
            switch (message.PayloadType)
            {
                case PayloadType.RoutingActivationResponse:
                    // Stored before the events fire, so handlers already see it through
                    // IsActivated and HardwareStatus.
                    routingActivationResponse = (RoutingActivationResponse)message;
                    // With skipping on, TcpActivated is raised only in the constructor, never
                    // here.
                    if (!Iso13400TesterCarrier.SkipRoutingActivation &&
                        routingActivationResponse.ResponseCode == RoutingActivationResponseCode.RoutingSuccessfullyActivated)
                    {
                        TcpActivated?.Invoke();
                    }
                    RoutingResponse?.Invoke(routingActivationResponse);
                    break;
                case PayloadType.AuthenticationResponse:
                    AuthenticationResponse?.Invoke((AuthenticationResponse)message);
                    break;
                case PayloadType.AliveCheckRequest:
                    SendDoipMessage(new AliveCheckResponse(GetTesterAddress()).Bytes);
                    break;
                case PayloadType.DiagnosticMessage:
                    var diagnosticMessage = (DiagnosticMessage)message;
                    // Every diagnostic message is indicated as Ok; its length is passed as a
                    // ushort.
                    Indication?.Invoke(this, diagnosticMessage.SourceAddress, diagnosticMessage.TargetAddress,
                        Iso13400Utility.GetTaType(diagnosticMessage.TargetAddress), diagnosticMessage.UserData,
                        (ushort)diagnosticMessage.UserData.Length, DoIp_Result.Ok);
                    break;
                case PayloadType.DiagnosticMessagePositiveAck:
                    var ack = (DiagnosticMessagePositiveAck)message;
                    // An ack travels from entity to tester, so its target is the tester and its
                    // source the server, swapped against the request.
                    if (confirmationCoordinator.Remove(ack.TargetAddress, ack.SourceAddress))
                    {
                        Confirm?.Invoke(this, ack.TargetAddress, ack.SourceAddress, Iso13400Utility.GetTaType(ack.SourceAddress), ack.AckCode, null);
                    }
                    break;
                case PayloadType.DiagnosticMessageNegativeAck:
                    var nack = (DiagnosticMessageNegativeAck)message;
                    if (confirmationCoordinator.Remove(nack.TargetAddress, nack.SourceAddress))
                    {
                        Confirm?.Invoke(this, nack.TargetAddress, nack.SourceAddress, Iso13400Utility.GetTaType(nack.SourceAddress), nack.NackCode, null);
                    }
                    break;
                default:
                    Log.privateLog.Debug("Unknown payload type. {0}", message.PayloadType);
                    break;
            }
        }

        private void NotifyConfirm(ushort tester, ushort server, DoIp_Result result, Exception? exception)
        {
            // The local failure is logged as a negative ack, so a failed send shows in the traffic
            // log beside real acks.
            trafficLog.Traffic(new DoipSocketNegativeAck(server, tester, result));
            Confirm?.Invoke(this, tester, server, Iso13400Utility.GetTaType(server), result, exception);
        }

        /// <summary>
        /// One DoIP message to send; a diagnostic message is kept so a failed send can be confirmed.
        /// </summary>
        private sealed class DoipTxMsg(byte[] data, DoipMessageBase? message) : Rp1210TxMsg
        {
            /// <summary>
            /// Null for control messages, which are never confirmed.
            /// </summary>
            public DoipMessageBase? Message { get; } = message;

            public override byte[] Rp1210Data => data;

            public override int Size => data.Length;
        }
    }
}
