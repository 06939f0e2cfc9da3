/*
 * Sends diagnostic session requests and tracks each one in a locked dictionary until its reply,
 * send failure or timeout arrives. Request records the session type, suppress flag and addressing
 * in instance fields. It then builds a two-byte message, starts it through the coordinator and
 * files a SessionRequest under an SRKey made of target address and functional flag. Confirm
 * reports the send result to the coordinator and drops the entry on failure. Indication parses a
 * positive or negative reply and looks up the matching entry. Timeout removes the entry before
 * deferring to the base.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;
using ApciPlusLogger = global::Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

/// <summary>
/// Dictionary key that keeps a functional request apart from a physical one sent to the same target
/// address.
/// </summary>
internal struct SRKey
{
    public readonly ushort Target;
    public readonly bool Functional;


    public SRKey(ushort target, bool functional)
    {
        this.Target = target;
        this.Functional = functional;
    }

    /// <summary>
    /// Functional keys are offset by 0x100, e.g. physical 0x7E0 hashes to 0x7E0 and functional
    /// 0x7E0 to 0x8E0. Different keys can still share a hash (functional 0xF1 and physical 0x1F1
    /// both give 0x1F1), and Equals separates them by comparing both fields.
    /// </summary>
    public override int GetHashCode()
    {
        return this.Functional ? 0x100 + this.Target : this.Target;
    }

    public override bool Equals(object? obj)
    {
        if (obj is SRKey)
        {
            var other = (SRKey)obj;
            return this.Target == other.Target && this.Functional == other.Functional;
        }

        return false;
    }
}


/// <summary>
/// One pending session request, stored per SRKey until a reply, send failure or timeout removes it.
/// </summary>
internal struct SessionRequest
{
    public SessionTarget target;
    public ushort SendingAddress;
    public bool suppressPositiveAnswer;
    public TimingParameters SessionTiming;
    public bool SessionNeedTP;
    
    /// <summary>
    /// The target is marked remote only for RemoteDiagnostics. The timing starts as new
    /// TimingParameters(true), and Request then overwrites it with the coordinator's default
    /// timing.
    /// </summary>
    public SessionRequest(ushort SA, ushort TA, byte RA, TAType taType, MessageType messageType, bool suppressPositiveAnswer, bool NeedTP)
    {
        target = new SessionTarget(TA, RA, messageType == MessageType.RemoteDiagnostics, taType);
        SendingAddress = SA;
        this.suppressPositiveAnswer = suppressPositiveAnswer;
        SessionTiming = new TimingParameters(true);
        SessionNeedTP = NeedTP;
    }
}

internal class DiagnosticSessionControl : ServiceBase<DiagnosticSessionControl>, IDiagnosticSessionControl
{
    private static readonly ApciPlusLogger.BothLogs log = new (new ApciPlusLogger.DoubleLog(typeof(DiagnosticSessionControl)));
    /// <summary>
    /// isSuppressPositiveAnswer, isRequestPhysical and sessionType hold the values from the most
    /// recent Request and are read later by Indication and Confirm. They therefore describe the
    /// last request started, not necessarily the one being answered.
    /// </summary>
    private bool isSuppressPositiveAnswer;
    private bool isRequestPhysical;

    
    
    /// <summary>
    /// Taken around every read and write of PendingRequests in Request, Indication, Confirm and
    /// Timeout.
    /// </summary>
    private readonly Lock _lockPendingRequests = new Lock();
    private Dictionary<SRKey,SessionRequest> PendingRequests = new();
    private SessionType sessionType = SessionType.DefaultSession;

    
    internal DiagnosticSessionControl(ICoordinator coordinator) : base(coordinator, 0x10, 0x50) { }

    public void Request(Communication.Iso14229.ApplicationLayer.DiagnosticSessionControl.RequestParams request)
    {
        Request(request, null, null);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.DiagnosticSessionControl.RequestParams request, Action beforeSendingRequest)
    {
        Request(request, null, beforeSendingRequest);
    }

    void IDiagnosticSessionControl.Request(Communication.Iso14229.ApplicationLayer.DiagnosticSessionControl.RequestParams request, TimingParameters tp)
    {
        Request(request, tp, null);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.DiagnosticSessionControl.RequestParams request, TimingParameters tp, Action? beforeSendingRequest)
    {
        // The cast selects the nullable-timing overload below; without it, this call would resolve
        // back to this same method.
        Request(request, (TimingParameters?)tp, beforeSendingRequest);
    }
    
    public void Request(Communication.Iso14229.ApplicationLayer.DiagnosticSessionControl.RequestParams request, TimingParameters? tp, Action? beforeSendingRequest)
    {
        using var logMethod = baseLog.privateLog.TraceMethod();

        // Stored before sending so that Confirm and Indication can act on this session type and
        // suppress flag.
        sessionType = (SessionType)request.Sessiontype;
        isSuppressPositiveAnswer = request.SuppressPositiveResponse;
        isRequestPhysical = request.AddressInfo.TAType == TAType.Physical;

        AI targetAI = request.AddressInfo;
        SRKey key = new (targetAI.TA, (targetAI.TAType == TAType.Functional));

        bool NeedTP;
        // Only ExtendedDiagnosticSession sets NeedTP; default, programming and any other session
        // value leave it false.
        switch ((SessionType)request.Sessiontype)
        {
            case SessionType.DefaultSession:
            case SessionType.ProgrammingSession:
            default:
                //Session requests need to generate a TP message so that any pendin session is not cancelled by the idle timer going off.
                NeedTP = false;
                break;
            case SessionType.ExtendedDiagnosticSession:
                NeedTP = true;
                break;
        }
        
        SessionRequest sr;
        MessageType messageType;
         
        // With an address extension, the message goes out as remote diagnostics and the extension
        // byte is kept in the target; otherwise the extension is stored as 0.
        if (targetAI.IsExtensionUsed)
        {
            messageType = MessageType.RemoteDiagnostics;
           sr = new SessionRequest(request.AddressInfo.SA,request.AddressInfo.TA,(byte)request.AddressInfo.AE,request.AddressInfo.TAType, messageType, request.SuppressPositiveResponse, NeedTP);
        }
        else
        {
            messageType = MessageType.Diagnostics;
            sr = new SessionRequest(request.AddressInfo.SA,request.AddressInfo.TA,0,request.AddressInfo.TAType, messageType, request.SuppressPositiveResponse, NeedTP);
        }
        
        sr.SessionTiming = Coordinator.DefaultTiming;

        // The message is two bytes: the service identifier and the session type as sub-function.
        var messageData = new byte[2];
        messageData[0] = si;

        // Setting bit 7 asks the server to suppress its positive reply, e.g. session 0x03 is sent
        // as 0x83. The plain session type is still what gets stored in sessionType.
        if (request.SuppressPositiveResponse)
        {
            messageData[1] = (byte)(request.Sessiontype | 0x80);
        }
        else
        {
            messageData[1] = request.Sessiontype;
        }
        
        var messageRequest = new MessageRequest(
            messageType,
            targetAI,
            messageData,
            (uint)messageData.Length,
            request.SuppressPositiveResponse,
            tp ?? Coordinator.DefaultTiming);

        // Create a request to invoke the service on
        RequestHandler? bulkRequest = Coordinator.GetRequestHandler(
            messageRequest, 
            this, 
            out Exception reqMessage,true);

        // The callback runs before StartRequest, and the entry is stored only after the request
        // has started. When no handler comes back, the coordinator's exception is thrown and
        // nothing is recorded.
        if (bulkRequest != null)
        {
            beforeSendingRequest?.Invoke();
                
            bulkRequest.StartRequest();
            using(_lockPendingRequests.EnterScope())
            {
                PendingRequests[key] = sr;
            }
        }
        else
        {
            throw reqMessage;
        }
    }

    
    // This is the indication result received after the request. If you don't supress positive response ecu's reply is here.
    internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Communication.Iso15765.NetworkLayer.Result result, uint timestamp)
    {
        using var logMethod = baseLog.privateLog.TraceMethod();

        // Both candidate keys use the reply's source address, while Request and Timeout key
        // entries by the target address.
        SRKey functionalKey = new (ai.SA, true);
        SRKey physicalKey = new (ai.SA, false);
        
        if (result == Communication.Iso15765.NetworkLayer.Result.Ok)
        {
            // Successfull service use
            if (messageData[0] == ConfirmSI)
            {
                //	Positive service to local request 
                try
                {  
                    // The coordinator is told of the session change only when the last request was
                    // physical, and before the reply is parsed.
                    if (isRequestPhysical)
                    {
                        Coordinator.DiagnosticSessionControlIndicationFromPhysicalRequest(messageType, ai, sessionType, isSuppressPositiveAnswer);
                    }

                    // Any exception from here to ConfirmService is caught below and reported as a
                    // server response format error.
                    if (length < 2)
                    {
                        BaseConfirmParams.MessageTooShort((int)length, "diagnosticSessionType");
                    }
                    
                    var confirm = new Communication.Iso14229.ApplicationLayer.DiagnosticSessionControl.ConfirmParams(ai, Communication.ApplicationLayerBase.Result.Positive, messageData[1]);

                    // Only a six-byte reply carries timings. Bytes 2–3 give P2Server directly, and
                    // bytes 4–5 are multiplied by 10. For example, 00 32 01 F4 gives P2Server 50
                    // and P2ExtServer 10 * 500 = 5000. Other lengths leave both unset here.
                    if (length == 6)
                    {
                        confirm.P2Server = (256 * messageData[2] + messageData[3]);
                        confirm.P2ExtServer = 10 * (256 * messageData[4] + messageData[5]);
                    }

                    SessionRequest? pendingSessionRequest=null;
                    //Ok, it is a diagnostic session response.... which of the Requests (Functional/Physical) was it????
                    
                    using(_lockPendingRequests.EnterScope())
                    {
                        // The functional entry is checked first and left in place, so a later
                        // reply from the same address matches it again. A physical entry is
                        // removed once it has been matched.
                        if (PendingRequests.TryGetValue(functionalKey, out SessionRequest functionalRequest))
                        {
                            pendingSessionRequest=functionalRequest;
                        }
                        else
                        {
                            if (PendingRequests.TryGetValue(physicalKey, out SessionRequest physicalRequest))
                            {
                                pendingSessionRequest = physicalRequest;
                                PendingRequests.Remove(physicalKey);
                            }
                        }
                    }
                    
                    // Default and programming sessions only log. An extended session with a
                    // matched entry takes only nonzero P2 values from the reply, and zero stands
                    // for a value the reply did not give. Other session values take no action.
                    switch (confirm.Sessiontype)
                    {
                        case (byte)SessionType.DefaultSession:
                        case (byte)SessionType.ProgrammingSession:
                            baseLog.privateLog.Trace("Changed to DefaultSession.");
                            break;
                        case (byte)SessionType.ExtendedDiagnosticSession:
                            baseLog.privateLog.Trace("Changed to NON-DefaultSession. Call StartSessionHandler");

                            if (pendingSessionRequest != null)
                            {
                                var timingParameters = pendingSessionRequest.Value.SessionTiming;

                                if (confirm.P2Server != 0)
                                    timingParameters.P2Server = (short)confirm.P2Server;

                                if (confirm.P2ExtServer != 0)
                                    timingParameters.P2ServerExt = (short)confirm.P2ExtServer;
                            }
                            break;
                    }

                    ConfirmService(confirm);
                }
                catch (Exception e)
                {
                    Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, e);
                }
            }
            else if (messageData[0] == 0x7F && messageData[1] == si)
            {
                //Negative service - Remove the entry, something is wrong...
                using(_lockPendingRequests.EnterScope())
                {
                    // Removes only the physicalKey entry, not the functionalKey entry.
                    PendingRequests.Remove(physicalKey);
                }

                // A negative reply is laid out as 0x7F, the rejected service identifier and a
                // response code, so the code is read from byte 2.
                var confirm = new NegativeConfirmParams
                {
                    Result = Communication.ApplicationLayerBase.Result.Negative,
                    responseCode = messageData[2],
                    SI = messageData[1],
                    AddressInfo = ai
                };

                ConfirmService(confirm);
            }
            else
            {
                // return an exception => received message data format is incorrect
                //	Error 3 times in a row => return timeout
                var ex = new CommunicationException(CommunicationProblem.MessageDataFormatError, 
                    $"received messageData:{ByteArray.Format("{0:X2} ", messageData, (int)length)}");
                // Routed through Timeout, which drops the pending entry for ai.TA before the base
                // handles the error.
                Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat,ai,ex);
                log.Error(ex);
            }
        }
        else
        {
            var ex =new CommunicationException(CommunicationProblem.NetworkLayerError, 
                $"NetworkLayer returned result: {result.ToString()}");
            Timeout(TimeoutType.ErrorNetworkLayer,ai,ex);
            log.Error(ex);
        }
    }

    // This is the confirm of the request. It tells us the sending result.
    internal override void Confirm(MessageType messageType, AI ai, Communication.Iso15765.NetworkLayer.Result result, uint timestamp, Exception exception)
    {
        using var logMethod = baseLog.privateLog.TraceMethod();

        ReqConfirmParams confirm;

        if (result == Communication.Iso15765.NetworkLayer.Result.Ok)
        {
            // The coordinator learns of the session change only after a successful send, using the
            // session type and suppress flag from the last Request.
            Coordinator.DiagnosticSessionControlConfirm(messageType, ai, sessionType, isSuppressPositiveAnswer);

            // Every session except extended resets the session and security managers once the
            // request has gone out.
            if (sessionType != SessionType.ExtendedDiagnosticSession)
            {
                ResetSessionAndSecurityManagers(ai);
            }

            confirm = new ReqConfirmParams(ai, si, Communication.ApplicationLayerBase.Result.Positive);
        }
        else
        {
            confirm = new ReqConfirmParams(ai, si, Communication.ApplicationLayerBase.Result.Negative, LogError(Iso15765NetworkLayerPrimitive.Confirm, result, ai, exception));
            // A failed send gets no reply, so its entry is dropped. The key is rebuilt from TA and
            // the functional flag exactly as Request built it.
            SRKey key = new(ai.TA, ai.TAType == TAType.Functional);
            using(_lockPendingRequests.EnterScope())
            {
                PendingRequests.Remove(key);
            }
        }

        RequestConfirm(confirm);
    }

    internal override void Timeout(TimeoutType reason, AI ai, Exception? exceptionObject)
    {
        using var logMethod = baseLog.privateLog.TraceMethod();
        SRKey key = new(ai.TA, ai.TAType == TAType.Functional);
        
        
        // check for and remove the open requests
        using(_lockPendingRequests.EnterScope())
        {
            // The lookup and removal happen under the same lock. A missing key changes nothing,
            // and the base timeout handling runs in either case.
            if (PendingRequests.TryGetValue(key, out SessionRequest request))
            {
                PendingRequests.Remove(key);
            }
        }
            
        base.Timeout(reason, ai, exceptionObject);
    }
}
