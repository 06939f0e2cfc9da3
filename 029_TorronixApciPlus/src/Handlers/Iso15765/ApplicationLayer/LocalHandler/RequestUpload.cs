/*
 * Sends a request-upload service request and decodes the server's reply. Indication first rejects
 * any reply that is neither positive nor a negative reply for this service. A positive reply has
 * its lengthFormatIdentifier checked and its maxNumberOfBlockLength read as a big-endian value. A
 * negative reply keeps its echoed identifier and response code. Both kinds are confirmed with the
 * address info. Malformed replies and network failures end in Timeout instead.
 */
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
    /// Implementation of the RequestUpload user interface, using the service class
    /// </summary>
    internal class RequestUpload : ServiceBase<RequestUpload>, Communication.Iso14229.ApplicationLayer.IRequestUpload
    {
        static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(RequestUpload)));
        /// <summary>
        /// Hands the identifier bytes 0x35 and 0x75 for this service to the base.
        /// </summary>
        internal RequestUpload(ICoordinator coordinator)
            : base(coordinator, 0x35, 0x75)
        { }

        public void Request(Communication.Iso14229.ApplicationLayer.RequestUpload.RequestParams request, TimingParameters tp)
        {
            base.Request(request, tp);
        }
        public void Request(Communication.Iso14229.ApplicationLayer.RequestUpload.RequestParams request)
        {
            base.Request(request);
        }

        /// <summary>
        /// A positive reply is confirmed with its maxNumberOfBlockLength and a negative reply with
        /// its response code; bad replies and network errors end as timeouts.
        /// </summary>
        internal override void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp)
        {
            if (result == Result.Ok)
            {
                // This check runs before any parsing, so the branches below can assume the first
                // byte is either ConfirmSI or 0x7F followed by this service's identifier.
                if ((messageData[0] != ConfirmSI) && !((messageData[0] == 0x7F) && (messageData[1] == si)))
                {
                    CommunicationException problem = new CommunicationException(CommunicationProblem.MessageDataFormatError, $"received messageData:{ByteArray.Format("{0:X2} ", messageData, (int)length)}");
                    Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, problem);
                    log.Error(problem);
                    return;
                }

                BaseConfirmParams confirmParams;
                if (messageData[0] == ConfirmSI)
                {
                    try
                    {
                        // A reply must have at least the identifier byte and the format byte. The
                        // check runs inside the try, so any exception it raises ends at the
                        // catch's timeout.
                        if (length < 2)
                        {
                            BaseConfirmParams.MessageTooShort((int)length, "lengthFormatIdentifier");
                        }

                        // Same layout as the download reply: the high nibble counts the bytes of
                        // maxNumberOfBlockLength, so a reply 75 20 0F FA yields 0x0FFA.
                        var lengthFormatIdentifier = (byte)((messageData[1] & 0xF0) >> 4);
                        // The low nibble must be zero and the high nibble must not be zero. 0x20
                        // passes, while 0x24 and 0x00 are rejected.
                        if (((messageData[1] & 0x0F) != 0) || ((messageData[1] & 0xF0) == 0))
                        {
                            BaseConfirmParams.MessageContentInvalid($"lengthFormatIdentifier = 0x{messageData[1]:X2} is invalid.");
                        }
                        // The reply must hold the counted length bytes after the first two bytes.
                        // 75 20 0F FA has length 4 and needs 2 + 2, so it passes; 75 20 0F would
                        // fail.
                        if (length < 2 + lengthFormatIdentifier)
                        {
                            BaseConfirmParams.MessageTooShort((int)length, "maxNumberOfBlockLength");
                        }
                        // Reads lengthFormatIdentifier bytes starting at index 2 and stores the
                        // unsigned result as a long.
                        confirmParams = new Communication.Iso14229.ApplicationLayer.RequestUpload.ConfirmParams(ai)
                        {
                            MaxNumberOfBlockLength = (long)BitConverterEx.ToUInt64BigEndian(messageData, 2, lengthFormatIdentifier)
                        };
                    }
                    catch (Exception exception)
                    {
                        // Exceptions from the checks or from the read end as a format-error
                        // timeout, and no confirmation is made.
                        Timeout(TimeoutType.ErrorInServerResponseMessageDataFormat, ai, exception);
                        return;
                    }
                }
                else
                {
                    // Byte 1 is the echoed service identifier and byte 2 is the response code.
                    // AddressInfo is filled in below, for both kinds of reply.
                    confirmParams = new NegativeConfirmParams
                    {
                        Result = Communication.ApplicationLayerBase.Result.Negative,
                        responseCode = messageData[2],
                        SI = messageData[1]
                    };
                }

                // Set here, once for both branches, and not in either object initializer.
                confirmParams.AddressInfo = ai;
                ConfirmService(confirmParams);
            }
            else
            {
                CommunicationException problem = new CommunicationException(CommunicationProblem.NetworkLayerError, $"NetworkLayer returned result: {result.ToString()}");
                Timeout(TimeoutType.ErrorNetworkLayer, ai, problem);
                log.Error(problem);
            }
        }
    }
}
