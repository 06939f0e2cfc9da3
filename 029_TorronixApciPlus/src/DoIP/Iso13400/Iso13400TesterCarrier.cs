/*
 * Runs the tester side of a DoIP TCP link to one address and port. Start posts an asynchronous
 * connect; on success a receive loop begins and, unless SkipRoutingActivation is set, a routing
 * activator starts. Any connect or receive failure closes the socket and reconnects, until Close
 * sets isClosed. Received bytes are cut into DoIP messages and routed to the RoutingResponse,
 * AuthenticationResponse, Indication and Confirm events, and alive checks are answered at once.
 * Request sends a diagnostic message on the thread pool and registers its address pair with
 * confirmationCoordinator, so that at most one Confirm follows, from an ACK, a NACK or a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.DoIP.Iso13400;

/// <summary>
/// Creates a tester side carrier for ISO13400.
/// </summary>
public class Iso13400TesterCarrier : IIso13400NetworkLayer, IDoipCarrier, ICarrier, IParentConnection, IIso13400Tcp
{
    /// <summary>
    /// Static, so it applies to every carrier: when true no routing activation is started,
    /// TcpActivated fires as soon as receiving begins, and IsActivated ignores the routing
    /// response.
    /// </summary>
    public static bool SkipRoutingActivation = false;
    /// <summary>
    /// Together with AuthenticationOnlyIfReservedOemSet this selects the AuthenticationCondition
    /// handed to the routing activator; both flags are read each time an activator starts.
    /// </summary>
    public static bool PerformAuthenticationAtMissingAuthentication = true;
    public static bool AuthenticationOnlyIfReservedOemSet = true;

    private static readonly BothLogs Log = new(new DoubleLog(typeof(Iso13400TesterCarrier)));

    /// <summary>
    /// Holds the (source, target) pairs of diagnostic requests still waiting for a Confirm; a
    /// second request for a pending pair throws, and each pair is removed before its Confirm is
    /// raised.
    /// </summary>
    private readonly ConfirmationCoordinator confirmationCoordinator = new(Log);

    /// <summary>
    /// Created by Start; SendTcpMessage logs through it before anything else, so sends need Start
    /// to have run first.
    /// </summary>
    private BothLogs trafficLog;

    private Socket? tcpSocket;

    private const int bufferSize = 5000;

    /// <summary>
    /// The standard DoIP TCP port.
    /// </summary>
    private const int DefaultPort = 13400;

    /// <summary>
    /// Set once by Close and never cleared; it stops reconnect attempts and makes a late connect
    /// callback return early.
    /// </summary>
    private bool isClosed;

    /// <summary>
    /// Signalled by the receive path after the socket is closed, which releases Close's wait after
    /// a shutdown.
    /// </summary>
    private AutoResetEvent ReceiverHasClosedSocket = new(false);

    /// <summary>
    /// Signalled when a pending connect fails with ObjectDisposedException after Close has closed
    /// the socket.
    /// </summary>
    private AutoResetEvent TryConnectHasDetected = new(false);
    /// <summary>
    /// Both timeouts are in milliseconds, and Close carries on after them even if no signal came.
    /// </summary>
    private readonly int TcpShutdownTimeout = 1000;
    private readonly int TcpCloseTimeout = 1000;

    public Iso13400TesterCarrier()
        : this(new IPAddress(new byte[] { 127, 0, 0, 1 }), DefaultPort, null)
    {
    }

    internal Iso13400TesterCarrier(
        IPAddress ip,
        EthernetConnection? ethConnection = null)
        : this(ip, DefaultPort, ethConnection)
    {
    }

    internal Iso13400TesterCarrier(
        IPAddress ip,
        int tcpPort,
        EthernetConnection? ethConnection = null)
    {
        // Throws for a port of zero or less; no connect is made until Start is called.
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero(tcpPort, nameof(tcpPort));

        using (Log.privateLog.Constructor())
        {
            if (ethConnection != null)
            {
                // Only a non-null argument is stored; it is closed at the end of Close.
                ethernetConnection = ethConnection;
            }

            IpAddress = ip;
            this.tcpPort = tcpPort;
            CreateTcpSocket();
        }
    }

    private void CreateTcpSocket()
    {
        // Clearing the stored response makes IsActivated false on every fresh socket until a new
        // routing activation succeeds. NoDelay disables Nagle's algorithm so short DoIP frames are
        // sent at once.
        RoutingActivationResponse = null;
        tcpSocket =
            new Socket(IpAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
    }

    /// <summary>
    /// Mirror pair: receiving is set while a receive is posted and notReceiving while none is, so
    /// callers can wait for either state.
    /// </summary>
    private readonly ManualResetEvent receiving = new(false);
    private readonly ManualResetEvent notReceiving = new(true);
    private RoutingActivationResponse? RoutingActivationResponse;
    private Connection connection;
    private readonly EthernetConnection? ethernetConnection;
    private readonly int tcpPort = DefaultPort;

    /// <summary>
    /// Returns once the connect is posted; later connect failures are handled by HandleConnect
    /// retrying, not thrown here.
    /// </summary>
    public void Start()
    {
        try
        {
            CreateTrafficLog();
            BeginConnect();
        }
        catch (Exception ex)
        {
            throw new ConnectException(ex);
        }
    }

    private void BeginConnect()
    {
        tcpSocket!.BeginConnect(IpAddress, tcpPort, HandleConnect, null);
    }

    private void HandleConnect(IAsyncResult ar)
    {
        using (Log.privateLog.Method())
        {
            if (isClosed)
            {
                return;
            }

            try
            {
                // Receiving starts before routing activation so that the activation response can
                // be read.
                tcpSocket!.EndConnect(ar);
                StartReceive();
                PossiblyStartRoutingActivator();
            }
            catch (ObjectDisposedException)
            {
                // Closing the socket, by Close or by TryConnect, ends the pending connect with
                // this exception; only Close waits for the signal.
                if (isClosed)
                {
                    TryConnectHasDetected.Set();
                }
            }
            catch (Exception ex)
            {
                // Kept so that a later send while disconnected reports why connecting failed; the
                // retry follows at once with no delay.
                connectException = ex;
                Log.privateLog.Debug(ex);
                TryConnect();
            }
        }
    }

    private void CreateTrafficLog()
    {
        // Reads connection, so IParentConnection.Connection should be set before Start.
        var loggerName = ApplicationLog.GetDoipCommunicationLoggerName(connection);
        trafficLog = new BothLogs(new DoubleLog(loggerName));
    }

    public bool IsConnected => !isClosed && tcpSocket!.Connected;

    public bool IsActivated => IsConnected && (SkipRoutingActivation || IsRoutingSuccessfullyActivated);

    private bool IsRoutingSuccessfullyActivated => RoutingActivationResponse != null &&
                                                   RoutingActivationResponse.ResponseCode ==
                                                   RoutingActivationResponseCode.RoutingSuccessfullyActivated;

    /// <summary>
    /// Builds a new status object on each read; NoResponse is reported while no routing activation
    /// response has been received.
    /// </summary>
    public IHardwareStatus? HardwareStatus => new DoipHardwareStatus(IsConnected, IpAddress,
        RoutingActivationResponse?.ResponseCode ?? RoutingActivationResponseCode.NoResponse);

    public IPAddress IpAddress { get; }

    public bool WaitForReceiving(int timeoutMs)
    {
        return receiving.WaitOne(timeoutMs);
    }

    public bool WaitForNotReceiving(int timeoutMs)
    {
        return notReceiving.WaitOne(timeoutMs);
    }

    private void PossiblyStartRoutingActivator()
    {
        if (SkipRoutingActivation)
        {
            return;
        }

        StartRoutingActivator(RoutingActivationType.Default, AuthenticationCondition);
    }

    /// <summary>
    /// With the default flags this gives OnlyAtReservedOem;
    /// PerformAuthenticationAtMissingAuthentication set to false gives Never whatever the other
    /// flag says.
    /// </summary>
    private static AuthenticationCondition AuthenticationCondition
    {
        get
        {
            if (PerformAuthenticationAtMissingAuthentication)
            {
                if (AuthenticationOnlyIfReservedOemSet)
                {
                    return AuthenticationCondition.OnlyAtReservedOem;
                }
                else
                {
                    return AuthenticationCondition.Always;
                }
            }
            else
            {
                return AuthenticationCondition.Never;
            }
        }
    }

    /// <summary>
    /// Lets callers choose the activation type, while the authentication condition still comes from
    /// the static flags.
    /// </summary>
    public void StartRoutingActivator(RoutingActivationType initialRoutingActivationType)
    {
        StartRoutingActivator(initialRoutingActivationType, AuthenticationCondition);
    }

    private void StartRoutingActivator(
        RoutingActivationType initialRoutingActivationType,
        AuthenticationCondition authenticationCondition)
    {
        routingActivator = RoutingActivator.Start(
            this,
            initialRoutingActivationType,
            authenticationCondition);
    }

    public void StopRoutingActivator()
    {
        if (routingActivator != null)
        {
            routingActivator.Stop();
            routingActivator = null;
        }
    }

    /// <summary>
    /// Sends synchronously; when not connected, SendTcpMessage throws
    /// TcpConnectionNotEstablishedException to the caller.
    /// </summary>
    public void SendRoutingActivation(RoutingActivationType routingActivationType)
    {
        var request = new RoutingActivationRequest(
            GetTesterAddress(),
            routingActivationType);

        SendTcpMessage(request.Bytes);
    }

    public void SendAuthenticationRequest(SecurityAccessType securityAccessType, byte[] securityData)
    {
        var request =
            new AuthenticationRequest(GetTesterAddress(), securityAccessType, securityData);

        SendTcpMessage(request.Bytes);
    }

    /// <summary>
    /// The old socket is closed, which ends its pending operations, and a new one is created and
    /// connected; an exception here is only logged, which ends the retry chain.
    /// </summary>
    private void TryConnect()
    {
        using (Log.privateLog.Method())
        {
            try
            {
                tcpSocket?.Close();
                CreateTcpSocket();
                BeginConnect();
            }
            catch (Exception ex)
            {
                Log.privateLog.Error(ex);
            }
        }
    }

    private void StartReceive()
    {
        using (Log.privateLog.Method())
        {
            // One ReceiveState per connection keeps its buffer across callbacks, so partial frames
            // carry over between reads.
            var receiveState = new ReceiveState<Socket>(tcpSocket!);
            BeginReceive(receiveState);
            if (SkipRoutingActivation)
            {
                NotifyTcpActivated();
            }
        }
    }

    private void BeginReceive(ReceiveState<Socket> receiveState)
    {
        var receiver = receiveState.Receiver;
        var buffer = receiveState.GetReceiveBuffer();

        // Reads into the free tail of the buffer, after any bytes not yet dispatched.
        receiver.BeginReceive(
            buffer.Array!,
            buffer.FreeIndex,
            buffer.FreeLength,
            SocketFlags.None,
            ReceiveCallback,
            receiveState);
        WaitingToReceive();
    }

    public event Action TcpActivated;

    private void NotifyTcpActivated()
    {
        TcpActivated?.Invoke();
    }

    private Exception? connectException;
    private RoutingActivator? routingActivator;

    /// <summary>
    /// Calling it again does nothing. A connected socket is half-closed for sending so the peer
    /// closes and the receive callback sees zero bytes; an unconnected one is closed to abort the
    /// pending connect. Each wait lasts at most 1000 ms.
    /// </summary>
    public void Close()
    {
        using (Log.privateLog.Method())
        {
            if (isClosed)
            {
                return;
            }

            isClosed = true;
            StopRoutingActivator();
            if (tcpSocket != null)
            {
                if (tcpSocket.Connected)
                {
                    tcpSocket.Shutdown(SocketShutdown.Send);
                    WaitForRecevierToCloseSocket();
                }
                else
                {
                    tcpSocket.Close();
                    WaitForTryConnectToTerminate();
                }
            }

            ethernetConnection?.Close();
        }
    }

    private void WaitForTryConnectToTerminate()
    {
        TryConnectHasDetected.WaitOne(TcpCloseTimeout);
    }

    private void WaitForRecevierToCloseSocket()
    {
        ReceiverHasClosedSocket.WaitOne(TcpShutdownTimeout);
    }

    private void SendConfirmedTcpMessageAsync(DiagnosticMessage msg)
    {
        // The pair is registered before sending so that an ACK arriving before Send returns finds
        // it; if the pair is already pending, the exception reaches the caller of Request and
        // nothing is sent.
        confirmationCoordinator.Add(msg.SourceAddress, msg.TargetAddress);

        // The continuation only reports failures; a successful send raises no Confirm, which then
        // waits for the server's ACK or NACK.
        Task.Run(() =>
            SendTcpMessage(msg.Bytes)).ContinueWith(
                resultTask => SendTcpMessageDone(resultTask, msg));
    }

    /// <summary>
    /// A connection that is not established maps to NoSocket and any other failure to Error; if the
    /// pair was already removed, for example by a receive failure, nothing is raised.
    /// </summary>
    private async Task SendTcpMessageDone(Task<int> result, DiagnosticMessage msg)
    {
        try
        {
            await result;
        }
        catch (TcpConnectionNotEstablishedException tcne)
        {
            NotifyConfirm(msg, DoIp_Result.NoSocket, tcne);
        }
        catch (Exception ex)
        {
            NotifyConfirm(msg, DoIp_Result.Error, ex);
        }
    }

    internal int SendTcpMessage(byte[] data)
    {
        try
        {
            // Logged before the connection check, so sends attempted while disconnected still
            // appear in the traffic log.
            trafficLog.Traffic(new DoipSendMessage(data));
            if (!IsConnected)
            {
                throw new TcpConnectionNotEstablishedException(IpAddress, connectException);
            }

            // Returns the byte count reported by Socket.Send; failures are logged at debug level
            // and rethrown to the caller.
            return tcpSocket!.Send(data);
        }
        catch (Exception exception)
        {
            Log.privateLog.Debug(exception);
            throw;
        }
    }

    private void DoneWaitingToReceive()
    {
        receiving.Reset();
        notReceiving.Set();
    }

    private void WaitingToReceive()
    {
        receiving.Set();
        notReceiving.Reset();
    }

    protected void ReceiveCallback(IAsyncResult ar)
    {
        using (Log.privateLog.Method())
        {
            try
            {
                // Marks that no receive is outstanding before the result is read.
                DoneWaitingToReceive();
                var receiveState = (ReceiveState<Socket>)ar.AsyncState;
                var bytesRead = receiveState.Receiver.EndReceive(ar);
                Log.privateLog.Debug("ReceiveCallback: {0} bytes read.", bytesRead);
                // A positive count is logged, added to the buffer, dispatched as complete messages
                // and followed by the next receive.
                if (bytesRead > 0)
                {
                    trafficLog.Traffic(new DoipSocketRcvMessage(receiveState, bytesRead));
                    receiveState.AccountForReadBytes(bytesRead);
                    DispatchMessage(receiveState);
                    BeginReceive(receiveState);
                }
                else
                {
                    // Zero bytes means the peer closed the connection, which also happens after
                    // Close's shutdown; every pending request fails with NoSocket, and a reconnect
                    // follows unless the carrier is closed.
                    tcpSocket!.Close();
                    ReceiverHasClosedSocket.Set();
                    var connectionException = new TcpConnectionNotEstablishedException(IpAddress, null);
                    NotifyConfirm(DoIp_Result.NoSocket, connectionException );
                    if (!isClosed)
                    {
                        TryConnect();
                    }
                    else
                    {
                        Log.privateLog.Debug("No TryConnect because closed.");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.privateLog.Debug(ex);
                // Any failure, including a disposed socket after Close, fails all pending
                // requests: a SocketException as NoSocket, anything else as Error.
                NotifyConfirm(
                    ex is SocketException ? DoIp_Result.NoSocket : DoIp_Result.Error,
                    ex);
                if (isClosed)
                {
                    ReceiverHasClosedSocket.Set();
                }
                else
                {
                    TryConnect();
                }
            }
        }
    }

    public event IndicationDelegate? Indication;

    /// <summary>
    /// Only checks that the TA matches the TA type and warns on a mismatch; the TA is returned
    /// unchanged, so 0xE400 with Physical is logged and still sent to 0xE400.
    /// </summary>
    private ushort AssembleTaAndTaType(ushort ta, DoIp_TaType taType)
    {
        if (((taType == DoIp_TaType.Physical) && Iso13400Utility.IsFunctional(ta)) ||
            ((taType == DoIp_TaType.Functional) && !Iso13400Utility.IsFunctional(ta)))
        {
            var sTa = string.Format("Invalid combination TA (0x{0:X4}) and TAtype ({1}).", ta, taType);
            Log.privateLog.Warn(sTa);
        }

        return ta;
    }

    public void Request(
        ushort sa,
        ushort ta,
        DoIp_TaType taType,
        byte[] messageData,
        uint length
    )
    {
        using (Log.privateLog.Method())
        {
            ta = AssembleTaAndTaType(ta, taType);

            // Take stops at the end of the array, so a length beyond messageData sends all of it.
            var message = new DiagnosticMessage(
                sa,
                ta,
                messageData.Take((int)length));

            SendConfirmedTcpMessageAsync(message);
        }
    }

    private void DispatchMessage(ReceiveState<Socket> receiveState)
    {
        using (Log.privateLog.Method())
        {
            var buffer = receiveState.Buffer;
            // Walks from DataIndex to FreeIndex. For example, 20 buffered bytes holding a 13-byte
            // message and 7 bytes of the next one give one message at offset 0; if the factory
            // then returns null for the last 7 bytes, the loop ends and leaves them buffered.
            var dataIndex = buffer.DataIndex;
            var second = buffer.FreeIndex;
            var emptyReceivedBytes = dataIndex;

            while (emptyReceivedBytes < second)
            {
                var freeLength = second - emptyReceivedBytes;
                var message = DoipMessageFactory.CreateMessage(
                    buffer.Array!,
                    (uint)emptyReceivedBytes,
                    (uint)freeLength);

                if (message == null)
                {
                    return;
                }

                DispatchMessage(message);
                var length = (int)message.Length;
                receiveState.AccountForProcessedBytes(length);

                emptyReceivedBytes = emptyReceivedBytes + length;
            }
        }
    }

    public delegate void RoutingActivationResponseDelegate(
        RoutingActivationResponse response);

    public event RoutingActivationResponseDelegate? RoutingResponse;

    public delegate void AuthenticationResponseDelegate(AuthenticationResponse response);

    public event AuthenticationResponseDelegate? AuthenticationResponse;

    private void DispatchMessage(DoipMessageBase message)
    {
        switch (message.PayloadType)
        {
            case PayloadType.RoutingActivationResponse:
                Log.privateLog.Debug("Routing Activation Response");
                // Stored before the event is raised, so handlers already see the new IsActivated
                // value.
                HandleRoutingActivationResponse(message);
                NotifyResponse((RoutingActivationResponse)message);
                break;
            case PayloadType.AuthenticationResponse:
                Log.privateLog.Debug(
                    "Authentication Response ({0})",
                    ((AuthenticationResponse)message).SecurityAccessType);
                NotifyResponse((AuthenticationResponse)message);
                break;
            case PayloadType.AliveCheckRequest:
                Log.privateLog.Debug("Alive Check Request");
                // Answered right away on the receive thread; a send failure here reaches
                // ReceiveCallback's catch.
                SendAliveCheckResponse();
                break;
            case PayloadType.DiagnosticMessage:
                Log.privateLog.Debug("Diagnostic Message");
                NotifyIndication((DiagnosticMessage)message);
                break;
            case PayloadType.DiagnosticMessagePositiveAck:
                Log.privateLog.Debug("Diagnostic Message Positive ACK");
                NotifyConfirm((DiagnosticMessagePositiveAck)message);
                break;
            case PayloadType.DiagnosticMessageNegativeAck:
                Log.privateLog.Debug("Diagnostic Message Negative ACK");
                NotifyConfirm((DiagnosticMessageNegativeAck)message);
                break;
            default:
                Log.privateLog.Debug("Unknown payload type. {0}", message.PayloadType);
                break;
        }
    }

    private void HandleRoutingActivationResponse(DoipMessageBase message)
    {
        // Any response is stored, so a refusal makes IsActivated false. TcpActivated fires only on
        // success, and not in skip mode, where it already fired when receiving started.
        RoutingActivationResponse = (RoutingActivationResponse)message;
        if (!SkipRoutingActivation && RoutingActivationResponse is
            {
                ResponseCode: RoutingActivationResponseCode.RoutingSuccessfullyActivated
            })
        {
            NotifyTcpActivated();
        }
    }

    public void SendAliveCheckResponse()
    {
        var response = new AliveCheckResponse(GetTesterAddress());
        SendTcpMessage(response.Bytes);
    }

    internal ushort GetTesterAddress()
    {
        return ConnectionToAddress<TesterAddress>.Instance.Get(connection);
    }

    private void NotifyIndication(DiagnosticMessage message)
    {
        Indication?.Invoke(
            this,
            message.SourceAddress,
            message.TargetAddress,
            GetTaType(message.TargetAddress),
            message.UserData,
            (ushort)message.UserData.Length,
            DoIp_Result.Ok);
    }

    private void NotifyResponse(RoutingActivationResponse response)
    {
        RoutingResponse?.Invoke(response);
    }

    private void NotifyResponse(AuthenticationResponse response)
    {
        AuthenticationResponse?.Invoke(response);
    }

    private void NotifyConfirm(DiagnosticMessagePositiveAck message)
    {
        // The ACK's target is the tester and its source the server, so the order is swapped to
        // match the pair registered from the request; an ACK with no pending pair raises nothing.
        if (!confirmationCoordinator.Remove(message.TargetAddress, message.SourceAddress))
        {
            return;
        }
        // The ACK code is passed as the result, with no exception.
        Confirm?.Invoke(
            this,
            message.TargetAddress,
            message.SourceAddress,
            GetTaType(message.SourceAddress),
            message.AckCode,
            null);
    }

    private void NotifyConfirm(DiagnosticMessageNegativeAck message)
    {
        if (!confirmationCoordinator.Remove(message.TargetAddress, message.SourceAddress))
        {
            return;
        }

        Confirm?.Invoke(
            this,
            message.TargetAddress,
            message.SourceAddress,
            GetTaType(message.SourceAddress),
            message.NackCode,
            null);
    }

    private void NotifyConfirm(DiagnosticMessage sentMsg, DoIp_Result result, Exception? exception)
    {
        // Keyed as the request was sent, source first and target second.
        if (!confirmationCoordinator.Remove(sentMsg.SourceAddress, sentMsg.TargetAddress))
        {
            return;
        }

        NotifyConfirm(
            sentMsg.SourceAddress,
            sentMsg.TargetAddress,
            result,
            exception);
    }

    private void NotifyConfirm(DoIp_Result result, Exception? exception)
    {
        // Used after a connection loss: every pending pair is taken at once, and each gets one
        // Confirm with the same result.
        foreach (var addressPair in confirmationCoordinator.RemoveAll())
        {
            NotifyConfirm(addressPair.Tester,
                addressPair.Server,
                result,
                exception);
        }
    }

    private void NotifyConfirm(
        ushort tester,
        ushort server,
        DoIp_Result result,
        Exception? exception)
    {
        // Records the failure as a negative-ack entry in the traffic log before raising Confirm.
        trafficLog.Traffic(new DoipSocketNegativeAck(server, tester, result));
        Confirm?.Invoke(
            this,
            tester,
            server,
            GetTaType(server),
            result,
            exception);
    }

    private static DoIp_TaType GetTaType(ushort targetAddress)
    {
        return Iso13400Utility.GetTaType(targetAddress);
    }

    public event ConfirmDelegate? Confirm;

    /// <summary>
    /// Identity comparison: two carriers are equal only if they are the same instance.
    /// </summary>
    public bool Equals(ICarrier? other)
    {
        return ReferenceEquals(this, other);
    }


    /// <summary>
    /// Set by the owning connection, and read for the traffic logger name and the tester address.
    /// </summary>
    Connection IParentConnection.Connection
    {
        get => connection;
        set => connection = value;
    }
}
