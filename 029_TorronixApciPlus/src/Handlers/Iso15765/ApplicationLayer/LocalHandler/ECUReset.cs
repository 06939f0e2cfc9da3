/*
 * Sends reset requests through the shared service base and handles their replies and send results
 * itself. Indication turns a positive reply into a confirm carrying the reset type and power-down
 * time, and a negative reply into a negative confirm. Any other reply, or a network-layer error,
 * is reported through Timeout and logged. Confirm notifies the coordinator of a successful send
 * and resets the session and security managers before the base confirm runs.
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

internal class ECUReset : ServiceBase<ECUReset>, IEcuReset
{
    private static readonly ApciPlusLogger.BothLogs log = new (new ApciPlusLogger.DoubleLog(typeof(ECUReset)));

    public ECUReset(ICoordinator coordinator)
        : base(coordinator, 0x11, 0x51)
    {
        Coordinator = coordinator;
    }

    public void Request(Communication.Iso14229.ApplicationLayer.ECUReset.RequestParams request, Action beforeSendingRequest, TimingParameters tp)
    {
        // The parameters arrive as callback then timing, while the base takes timing then
        // callback, so their order is swapped here.
        base.Request(request, tp, beforeSendingRequest);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.ECUReset.RequestParams request)
    {
        base.Request(request);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.ECUReset.RequestParams request, Action beforeSendingRequest)
    {
        base.Request(request, null, beforeSendingRequest);
    }

    internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Communication.Iso15765.NetworkLayer.Result result, uint timestamp)
    {
        if (result == Communication.Iso15765.NetworkLayer.Result.Ok)
        {
                //Successful service use
            if (messageData[0] == ConfirmSI)
            {
                //Positive service to local request
                  
                try
                {
                    // Any exception from here to ConfirmService, such as one caused by a too-short
                    // reply, is caught below and reported as a server response format error.
                    if (length < 2)
                    {
                        BaseConfirmParams.MessageTooShort((int)length, "resetType");
                    }
                        
                    var confirm = new Communication.Iso14229.ApplicationLayer.ECUReset.ConfirmParams(ai, messageData[1]);
                    // The power-down time is byte 2 when the array holds more than two bytes,
                    // otherwise 0xFF; e.g. 51 04 0A gives 0x0A and 51 01 gives 0xFF. This check
                    // uses the array's length, not the declared length.
                    confirm.PowerDownTime = (byte)((messageData.Length > 2) ? messageData[2] : 0xFF);
                    
                    ConfirmService(confirm);
                }
                catch (Exception e)
                {
                    Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat,ai,e);
                }
            }
            else if (messageData[0] == 127 && messageData[1] == si)
            {
                //Negative service
                var confirm = new NegativeConfirmParams(ai,messageData);
                    
                ConfirmService(confirm);
            }
            else
            {
                // return an exception => received messag edata format is incorrect
                //	Error 3 times in a row => return timeout
                var ex= new CommunicationException(CommunicationProblem.MessageDataFormatError, 
                    $"received messageData:{ByteArray.Format("{0:X2} ", messageData, (int)length)}");
                // Format errors and network-layer errors both go through Timeout, each with its
                // own reason, and are also logged.
                Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat,ai,ex);
                log.Error(ex);
            }
        }
        else
        {
            //Timeout, errorFrame, ...
            var ex = new CommunicationException(CommunicationProblem.NetworkLayerError, 
                $"NetworkLayer returned result: {result.ToString()}");
            Timeout(TimeoutType.ErrorNetworkLayer,ai,ex);
            log.Error(ex);
        }
    }
        
    internal override void Confirm(MessageType messageType, AI ai, Communication.Iso15765.NetworkLayer.Result result, uint timestamp, Exception exception)
    {
        // Only a successful send notifies the coordinator and resets the session and security
        // managers; base.Confirm runs for every result.
        if (result == Communication.Iso15765.NetworkLayer.Result.Ok)
        {
            Coordinator.EcuResetConfirm(messageType, ai);
            ResetSessionAndSecurityManagers(ai);
        }

        base.Confirm(messageType, ai, result, timestamp, exception);
    }
}
