/*
 * Sends a request-transfer-exit service request and turns the reply into a confirmation. The three
 * Request overloads all forward to the base. Indication then sorts an incoming reply into one of
 * four outcomes. A positive reply becomes a ConfirmParams holding the bytes after the service
 * identifier. A 0x7F reply for this service becomes a NegativeConfirmParams. Any other reply, or a
 * network-layer failure, is reported through Timeout and logged.
 */
using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    /// <summary>
    /// Implementation of the RequestTransferExit user interface, using the service class
    /// </summary>
    internal class RequestTransferExit : ServiceBase<RequestTransferExit>, Communication.Iso14229.ApplicationLayer.IRequestTransferExit
    {
        /// <summary>
        /// A single static log shared by every instance of this service.
        /// </summary>
        static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(RequestTransferExit)));
        /// <summary>
        /// Hands the identifier bytes 0x37 and 0x77 for this service to the base.
        /// </summary>
        internal RequestTransferExit(ICoordinator coordinator)
            : base(coordinator, 0x37, 0x77)
        { }

        public void Request(Communication.Iso14229.ApplicationLayer.RequestTransferExit.RequestParams request, TimingParameters tp)
        {
            base.Request(request, tp);
        }
        
        public void Request(Communication.Iso14229.ApplicationLayer.RequestTransferExit.RequestParams request)
        {
            base.Request(request);
        }

        /// <summary>
        /// Passes null for the timing, so the base receives no explicit timing parameters and the
        /// callback goes in the third position.
        /// </summary>
        public void Request(Communication.Iso14229.ApplicationLayer.RequestTransferExit.RequestParams request, Action beforeSendingRequest)
        {
            base.Request(request, null, beforeSendingRequest);
        }

        internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            if (result == Result.Ok)
            {
                BaseConfirmParams confirmParams = null;
                // A positive reply starts with ConfirmSI, for example 77 AA BB.
                if (messageData[0] == ConfirmSI)
                {
                    Communication.Iso14229.ApplicationLayer.RequestTransferExit.ConfirmParams temp = new Communication.Iso14229.ApplicationLayer.RequestTransferExit.ConfirmParams(ai)
                    {
                        Data = new byte[length - 1]
                    };
                    // Copies everything after the first byte, so 77 AA BB gives Data AA BB. A
                    // one-byte reply gives an empty Data array.
                    Array.Copy(messageData, 1, temp.Data, 0, length - 1);
                    confirmParams = temp;
                }
                else if ((messageData[0] == 0x7F) && (messageData[1] == si))
                {
                    // A negative reply is laid out as 7F, then the echoed service identifier, then
                    // the response code. Bytes 1 and 2 are copied across as they are.
                    confirmParams = new NegativeConfirmParams()
                    {
                        Result = Communication.ApplicationLayerBase.Result.Negative,
                        AddressInfo = ai,
                        SI = messageData[1],
                        responseCode = messageData[2],
                    };
                }
                else
                {
                    // The whole received payload goes into the exception text as hex so it can be
                    // inspected. Timeout is called before logging, and the method returns without
                    // confirming.
                    CommunicationException e = new CommunicationException(CommunicationProblem.MessageDataFormatError, $"received messageData:{ByteArray.Format("{0:X2} ", messageData, (int)length)}");
                    Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, e);
                    log.Error(e);
                    return;
                }
                ConfirmService(confirmParams);
            }
            else
            {
                // Any network-layer result other than Ok ends as a network-error timeout, and the
                // reply bytes are never read.
                CommunicationException e = new CommunicationException(CommunicationProblem.NetworkLayerError, $"NetworkLayer returned result: {result.ToString()}");
                Timeout(TimeoutType.ErrorNetworkLayer, ai, e);
                log.Error(e);
            }
        }
    }
}
