/*
 * Sends UDS ReadDataByIdentifier requests (0x22, positive response 0x62) and parses each response
 * itself. Every Request overload funnels into the four-argument one, which hands the optional
 * timing parameters and pre-send callback to the base request path. Indication sorts incoming data
 * into a positive confirm whose DataRecord holds everything after the service byte, a negative
 * confirm for a 0x7F reply to 0x22, or a format or network-layer error reported through Timeout;
 * only the first two reach ConfirmService.
 */
using System.Text;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

internal class ReadDataByIdentifier : ServiceBase<ReadDataByIdentifier>, IReadDataByIdentifier
{
    /// <summary>
    /// Static logger used on the error paths; trace output goes through the inherited baseLog
    /// instead.
    /// </summary>
    private static readonly BothLogs log = new(new DoubleLog(typeof(ReadDataByIdentifier)));

    public ReadDataByIdentifier(ICoordinator coordinator) : base(coordinator, 0x22, 0x62)
    {
        baseLog.privateLog.Trace("Constructing object");
    }

    public void Request(Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier.RequestParams request)
    {
        Request(request, null, null);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier.RequestParams request, TimingParameters? timingParameters)
    {
        Request(request, timingParameters, null);
    }

    public void Request(Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier.RequestParams request, Action? beforeSendingRequest)
    {
        Request(request, null, beforeSendingRequest);
    }

    /// <summary>
    /// A null tp or callback is passed through unchanged to the base request path.
    /// </summary>
    public void Request(Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier.RequestParams request, TimingParameters? tp, Action? beforeSendingRequest)
    {
        base.Request(request, tp, beforeSendingRequest);
    }

    internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Communication.Iso15765.NetworkLayer.Result result, uint timestamp)
    {
        baseLog.privateLog.Trace("Indication");

        // Any network-layer result other than Ok skips parsing and is reported as a network-layer
        // error.
        if (result == Communication.Iso15765.NetworkLayer.Result.Ok)
        {
            baseLog.privateLog.Trace("Respons for this service");
            BaseConfirmParams? confirm = null;
            if (messageData[0] == ConfirmSI)
            {
                // Any exception thrown in this block is reported as a response data format error,
                // and no confirm is raised.
                try
                {
                    // A length below 3 lacks the two identifier bytes after the service byte, and
                    // a length below 4 lacks any data record; both cases go through
                    // MessageTooShort.
                    if (length < 3)
                    {
                        BaseConfirmParams.MessageTooShort((int)length, "dataIdentifier");
                    }

                    if (length < 4)
                    {
                        BaseConfirmParams.MessageTooShort((int)length, "dataRecord");
                    }

                    Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier.ConfirmParams cp = new(ai)
                    {
                        DataRecord = new byte[length - 1]
                    };

                    // DataRecord keeps the data identifier together with the record: a 5-byte
                    // reply 62 12 34 AA BB gives the 4-byte DataRecord 12 34 AA BB.
                    Array.Copy(messageData, 1, cp.DataRecord, 0, length - 1);
                    confirm = cp;
                }
                catch (Exception exception)
                {
                    Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, exception);
                    return;
                }
            }
            else if (messageData[0] == 0x7F && messageData[1] == 0x22)
            {
                // Byte 0 (0x7F) becomes NegativeResponseSI, byte 1 (0x22) becomes SI, and byte 2
                // is the response code.
                confirm = new NegativeConfirmParams
                {
                    Result = Communication.ApplicationLayerBase.Result.Negative,
                    NegativeResponseSI = messageData[0],
                    SI = messageData[1],
                    responseCode = messageData[2]
                };
            }
            else
            {
                // Any other first byte is a format error; the hex dump covers only the first
                // length bytes.
                CommunicationException exception = new(CommunicationProblem.MessageDataFormatError,
                    $"received messageData:{ByteArray.Format("{0:X2} ", messageData, (int)length)}");
                Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, exception);
                ReadDataByIdentifier.log.Error(exception);
                return;
            }

            confirm.AddressInfo = ai;

            StringBuilder sb = new("ResponseMessage: ");
            sb.AppendFormat(" SA={0:X2}", ai.SA);
            sb.AppendFormat(" TA={0:X2}", ai.TA);
            sb.AppendFormat(" TAType={0}", ai.TAType);
            if (ai.IsExtensionUsed)
            {
                sb.AppendFormat(" RA={0:X2}", ai.AE);
            }
            else
            {
                sb.Append(" RA=-");
            }

            // Unlike the error dump, this formats the whole messageData array regardless of
            // length.
            sb.AppendFormat(" Data= {0}", ByteArray.Format("{0:X2} ", messageData));
            baseLog.privateLog.Trace(sb.ToString());

            baseLog.privateLog.Trace("Invoke confirm event");
            ConfirmService(confirm);
        }
        else
        {
            CommunicationException exception = new(CommunicationProblem.NetworkLayerError,
                $"NetworkLayer returned result: {result.ToString()}");
            Timeout(TimeoutType.ErrorNetworkLayer, ai, exception);
            ReadDataByIdentifier.log.Error(exception);
        }
    }
}
