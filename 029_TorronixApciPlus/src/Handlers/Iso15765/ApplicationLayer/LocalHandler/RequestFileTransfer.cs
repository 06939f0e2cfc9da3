/*
 * Client-side handler for the UDS RequestFileTransfer service (0x38, positive response 0x78),
 * which decodes the server response in its own Indication override. A network-layer failure
 * becomes an ErrorNetworkLayer timeout. An Ok positive response is parsed into modeOfOperation,
 * maxNumberOfBlockLength and dataFormatIdentifier. A matching 0x7F response becomes
 * NegativeConfirmParams. Anything else, or any exception during parsing, ends in a response-format
 * timeout instead of a confirmation. Errors on the network and unknown-response paths go to the
 * static logger, and only decoded results are passed to ConfirmService.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestFileTransfer;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using ConfirmParams = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestFileTransfer.ConfirmParams;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

internal class RequestFileTransfer: ServiceBase<RequestFileTransfer>, IRequestFileTransfer
{
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(RequestFileTransfer)));
    internal RequestFileTransfer(ICoordinator coordinator) : base(coordinator, 0x38, 0x78){}

    public void Request(RequestParams request) { base.Request(request); }
    /// <summary>
    /// No timing overload is offered, so the callback variant passes null timing parameters to the
    /// base.
    /// </summary>
    public void Request(RequestParams request, Action beforeSendingRequest) { base.Request(request, null, beforeSendingRequest); }
    
    internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length,
        Result result, uint timestamp)
    {
        // The trace scope closes on every return path, including the early returns after a
        // timeout.
        using var t = baseLog.privateLog.TraceMethod(nameof(Indication));

        BaseConfirmParams? confirmParams = null;
        if(result == Result.Ok)
        {
            if(messageData[0] == ConfirmSI)
            {
                try
                {
                    // The fixed header is three bytes: the response identifier, modeOfOperation
                    // and lengthFormatIdentifier.
                    if(length < 3)
                    {
                        ConfirmParams.MessageTooShort((int)length,"lengthFormatIdentifier");
                    }
                    var modeOfOperation = messageData[1];
                    // Only mode values 0x01 and 0x03 are accepted here, and any other value is
                    // reported as invalid content.
                    if(modeOfOperation is not 0x01 and not 0x03)
                    {
                        ConfirmParams.MessageContentInvalid($"modeOfOperation = 0x{modeOfOperation:X2} is not supported.");
                    }
                    // Unlike RequestDownload's nibble encoding, this whole byte is the byte count
                    // of maxNumberOfBlockLength, and zero is rejected.
                    var lengthFormatIdentifier = messageData[2];
                    if(lengthFormatIdentifier == 0)
                    {
                        ConfirmParams.MessageContentInvalid($"lengthFormatIdentifier = 0x{lengthFormatIdentifier:X2} is invalid.");
                    }
                    // The length field starts at byte 3, so 3 plus its byte count must fit within
                    // the received length.
                    if(length < 3+lengthFormatIdentifier)
                    {
                        ConfirmParams.MessageTooShort((int)length,"maxNumberOfBlockLength");
                    }
                    // For the response 78 01 02 04 00 00, the two bytes 04 00 read big-endian give
                    // maxNumberOfBlockLength 0x0400 = 1024.
                    var maxNumberOfBlockLength =  BitConverterEx.ToUInt64BigEndian(messageData, 3, lengthFormatIdentifier);
                    // One more byte must follow the length field for dataFormatIdentifier. In the
                    // example, length 6 meets 3+2+1.
                    if(length < 3+lengthFormatIdentifier+1)
                    {
                        ConfirmParams.MessageTooShort((int)length,"dataFormatIdentifier");
                    }
                    // The dataFormatIdentifier sits directly after the length field at index
                    // 3+lengthFormatIdentifier, which is index 5 in the example, holding 0x00.
                    confirmParams = new ConfirmParams(ai){
                        ModeOfOperation = modeOfOperation,
                        MaxNumberOfBlockLength = maxNumberOfBlockLength,
                        DataFormatIdentifier = messageData[3+lengthFormatIdentifier]
                };
                }
                catch(Exception exception)
                {
                    // An exception raised by any of the checks or reads above is reported as a
                    // response-format error and not confirmed.
                    Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, exception);
                    return;
                }
            }
            else if(messageData[0] == 0x7F && messageData[1] == si)
            {
                // The layout is 7F, the echoed identifier, and the response code in byte 2. It is
                // recognised only when the echo equals this service's si.
                confirmParams = new NegativeConfirmParams
                {
                    Result = Communication.ApplicationLayerBase.Result.Negative,
                    responseCode = messageData[2],
                    SI = messageData[1]
                };
            }
            else
            {
                // The identifier matches neither the positive response nor this service's negative
                // response, so the raw payload is formatted in hex for the error.
                var e = new CommunicationException(CommunicationProblem.MessageDataFormatError,
                    $"received messageData:{ByteArray.Format("{0:X2} ", messageData,(int)length)}");
                Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, e);
                log.Error(e);
                return;
            }

            // Both positive and negative results carry the address info into ConfirmService.
            confirmParams.AddressInfo = ai;
            ConfirmService(confirmParams);
        }
        else
        {
            // When the network-layer result is not Ok, the payload is ignored and the result name
            // is put in the exception message.
            var e = new CommunicationException(CommunicationProblem.NetworkLayerError,
                $"NetworkLayer returned result: {result.ToString()}");
            Timeout(TimeoutType.ErrorNetworkLayer, ai, e);
            log.Error(e);
        }
    }
}
