/*
 * Client-side handler for the UDS RequestDownload service (0x34, positive response 0x74), which
 * overrides Indication to decode the server response itself. A network-layer failure is logged and
 * reported as an ErrorNetworkLayer timeout. A positive response is parsed for
 * maxNumberOfBlockLength, and a negative response (0x7F) for this service becomes
 * NegativeConfirmParams. Anything else is logged and reported as a format-error timeout. Only the
 * positive and negative cases reach ConfirmService.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestDownload;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using ConfirmParams = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestDownload.ConfirmParams;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

internal class RequestDownload: ServiceBase<RequestDownload>, IRequestDownload
{
    /// <summary>
    /// The static logger is shared by all instances and records the error paths, while method
    /// tracing goes through the base class's baseLog.
    /// </summary>
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(RequestDownload)));

    internal RequestDownload(ICoordinator coordinator)
        : base(coordinator, 0x34, 0x74) { }
    public void Request(RequestParams request) { base.Request(request); }
    /// <summary>
    /// No timing overload is offered, so null timing parameters reach the base Request.
    /// </summary>
    public void Request(RequestParams request, Action beforeSendingRequest) => base.Request(request, null, beforeSendingRequest);

    internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length,
        Result result, uint timestamp)
    {
        // The trace scope is disposed when Indication returns, on every path.
        using var t = baseLog.privateLog.TraceMethod(nameof(Indication));

        BaseConfirmParams? confirmParams = null;
        if(result == Result.Ok)
        {
            // ConfirmSI is the positive-response identifier given to the base constructor (0x74).
            if(messageData[0] == ConfirmSI)
            {
                try{
                    // A positive response needs at least the response identifier and the
                    // lengthFormatIdentifier byte.
                    if(length < 2)
                    {
                        ConfirmParams.MessageTooShort((int)length,"lengthFormatIdentifier");
                    }

                    // The high nibble gives the byte count of maxNumberOfBlockLength, so 0x20
                    // gives 2.
                    var lengthFormatIdentifier = (byte)((messageData[1] & 0xF0) >> 4);
                    // The low nibble must be zero and the high nibble non-zero, so 0x20 passes,
                    // while 0x21 and 0x05 are reported as invalid.
                    if(((messageData[1] & 0x0F) != 0)||((messageData[1] & 0xF0) == 0))
                    {
                        ConfirmParams.MessageContentInvalid($"lengthFormatIdentifier = 0x{messageData[1]:X2} is invalid.");
                    }
                    // For the response 74 20 0F FF, length 4 meets 2+2, and bytes 2 and 3 read
                    // big-endian give maxNumberOfBlockLength 0x0FFF = 4095.
                    if(length < 2+lengthFormatIdentifier)
                    {
                        ConfirmParams.MessageTooShort((int)length,"maxNumberOfBlockLength");
                    }
                    confirmParams = new ConfirmParams(ai){
                        MaxNumberOfBlockLength =  BitConverterEx.ToUInt64BigEndian(messageData, 2, lengthFormatIdentifier)
                    };
                }
                catch(Exception exception)
                {
                    // An exception raised by these checks or by the big-endian read ends in a
                    // format-error timeout, and nothing is confirmed.
                    Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, exception);
                    return;
                }
            }
            else if(messageData[0] == 0x7F && messageData[1] == si)
            {
                // The negative response layout is 7F, the echoed request identifier, and the
                // response code in byte 2. It is accepted only when the echo matches this
                // service's si.
                confirmParams = new NegativeConfirmParams
                {
                    Result = Communication.ApplicationLayerBase.Result.Negative,
                    responseCode = messageData[2],
                    SI = messageData[1]
                };
            }
            else
            {
                // The response is neither positive nor a negative response for this service, so
                // the whole received payload is formatted in hex for the log.
                var e = new CommunicationException(CommunicationProblem.MessageDataFormatError,
                    $"received messageData:{ByteArray.Format("{0:X2} ", messageData,(int)length)}");
                Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, e);
                log.Error(e);
                return;
            }

            // The address info is set for both positive and negative results before confirming.
            confirmParams.AddressInfo = ai;
            ConfirmService(confirmParams);
        }
        else
        {
            // When the network layer did not return Ok, no payload byte is inspected.
            var e = new CommunicationException(CommunicationProblem.NetworkLayerError,
                $"NetworkLayer returned result: {result.ToString()}");
            Timeout(TimeoutType.ErrorNetworkLayer, ai, e);
            log.Error(e);
        }
    }
}
