/*
 * Forwards requests to the ServiceBase Request path and, rather than only building a confirm
 * object, overrides Indication to decode each reply itself. A failed network result or an
 * unrecognised reply is reported through Timeout with a matching TimeoutType. Otherwise, the reply
 * becomes a ConfirmParams holding the block sequence counter and the remaining data bytes, or a
 * NegativeConfirmParams. It is then handed to ConfirmService with the address info set.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

/// <summary>
/// Represents a service that generates a TransferData message.
/// </summary>
internal class TransferData : ServiceBase<TransferData>, ITransferData
{
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(TransferData)));

    /// <summary>
    /// Reply bytes before the payload: the identifier byte checked against ConfirmSI, then the
    /// block sequence counter.
    /// </summary>
    private const int ResponseHeaderLength = 2;

    /// <summary>
    /// Initializes a new instance of the <see cref="TransferData"/> class.
    /// </summary>
    /// <param name="coordinator">The Application Layer Coordinator.</param>
    internal TransferData(ICoordinator coordinator) : base(coordinator, 0x36, 0x76)
    {
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.TransferData.RequestParams request,
        TimingParameters tp)
    {
        base.Request(request, tp);
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.TransferData.RequestParams request)
    {
        base.Request(request, default(TimingParameters?));
    }

    /// <inheritdoc />
    public void Request(
        Communication.Iso14229.ApplicationLayer.TransferData.RequestParams request,
        Action beforeSendingRequest)
    {
        base.Request(request, beforeSendingRequest: beforeSendingRequest);
    }

    /// <inheritdoc />
    internal override void Indication(
                          Communication.Iso15765.NetworkLayer.MessageType messageType,
                          Utilities.AI ai,
                          byte[] messageData,
                          uint length,
                          Communication.Iso15765.NetworkLayer.Result result,
                          uint timestamp)
    {
        // messageData is not read when the network layer reports an error.
        if (result != Communication.Iso15765.NetworkLayer.Result.Ok)
        {
            var exception = new CommunicationException(
                CommunicationProblem.NetworkLayerError,
                string.Format("NetworkLayer returned result: {0}", result.ToString()));
            this.Timeout(TimeoutType.ErrorNetworkLayer, ai, exception);
            TransferData.log.Error(exception);
        }
        else
        {
            BaseConfirmParams confirmParams = null;
            if (messageData[0] == this.ConfirmSI)
            {
                try
                {
                    // Example: length 5 gives BlockSequenceCounter = messageData[1] and a 3-byte
                    // Data copied from messageData[2..4]; length 2 gives an empty Data. Buffer
                    // bytes past length are ignored.
                    if (length >= TransferData.ResponseHeaderLength)
                    {
                        confirmParams = new Communication.Iso14229.ApplicationLayer.TransferData.ConfirmParams(ai)
                        {
                            BlockSequenceCounter = messageData[1],
                            Data = new byte[length - TransferData.ResponseHeaderLength],
                        };
                        Array.Copy(messageData, TransferData.ResponseHeaderLength, ((Communication.Iso14229.ApplicationLayer.TransferData.ConfirmParams)confirmParams).Data, 0, length - TransferData.ResponseHeaderLength);
                    }
                    else
                    {
                        // Called inside the try, so anything it throws becomes a data-format
                        // timeout in the catch below.
                        BaseConfirmParams.MessageTooShort((int)length, "blockSequenceCounter");
                    }
                }
                catch (Exception exception)
                {
                    this.Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, exception);
                    // Returning keeps ConfirmService from running after the timeout has been
                    // reported.
                    return;
                }
            }
            else if (messageData[0] == 0x7F && messageData[1] == this.si)
            {
                // A reply starting with 0x7F and followed by this service's si is a negative
                // answer. Its third byte becomes responseCode, and its second byte becomes SI.
                confirmParams = new NegativeConfirmParams
                {
                    responseCode = messageData[2],
                    Result = Result.Negative,
                    SI = messageData[1],
                };
            }
            else
            {
                // Any other reply is logged as hex, up to length bytes, and reported as a format
                // error.
                var exception = new CommunicationException(
                    CommunicationProblem.MessageDataFormatError,
                    string.Format(
                        "received messageData:{0}",
                        ByteArray.Format("{0:X2} ", messageData, (int)length)));
                this.Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, exception);
                TransferData.log.Error(exception);
                return;
            }

            // Positive and negative results both carry the reply's address info before being
            // confirmed.
            confirmParams.AddressInfo = ai;
            this.ConfirmService(confirmParams);
        }
    }
}
