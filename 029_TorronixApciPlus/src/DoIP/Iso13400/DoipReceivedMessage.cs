/*
 * Pairs a parsed DoIP message with the IP address it came from. Both static factories pass a byte
 * range to DoipMessageFactory and wrap the result. When the factory yields no message, they return
 * null instead of a wrapper, so callers must check for null. PayloadType is read from the wrapped
 * message.
 */
using System.Net;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    public class DoipReceivedMessage
    {
        internal DoipReceivedMessage(DoipMessageBase message, IPAddress ipAddress)
        {
            ResponseMessage = message;
            IpAddress = ipAddress;
        }

        public PayloadType PayloadType
        {
            get { return ResponseMessage.PayloadType; }
        }

        public DoipMessageBase ResponseMessage { get; private set; }

        public IPAddress IpAddress { get; private set; }

        /// <summary>
        /// Parses the whole array from index 0. The overload below parses only the given slice.
        /// </summary>
        public static DoipReceivedMessage CreateDoipReceivedMessage(byte[] data, IPAddress address)
        {
            DoipMessageBase responseMessage = DoipMessageFactory.CreateMessage(data, 0, (uint)data.Length);
            return (responseMessage != null) ? new DoipReceivedMessage(responseMessage, address) : null;
        }

        public static DoipReceivedMessage CreateDoipReceivedMessage(byte[] data, uint startIndex, uint length, IPAddress address)
        {
            DoipMessageBase responseMessage = DoipMessageFactory.CreateMessage(data, startIndex, length);
            return (responseMessage != null) ? new DoipReceivedMessage(responseMessage, address) : null;
        }
    }
}
