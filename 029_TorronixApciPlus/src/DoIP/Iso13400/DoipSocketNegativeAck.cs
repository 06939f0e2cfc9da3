/*
 * Builds a loggable negative acknowledge from an address pair and result, using the bytes of a
 * DiagnosticMessageNegativeAck.
 */
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    #region DoipSocketNegativeAck

    class DoipSocketNegativeAck : DoipRcvMessageBase, ILogTraffic
    {
        public DoipSocketNegativeAck(ushort sa, ushort ta, DoIp_Result result)
            : base(CreateByteMessage(sa, ta, result))
        {
        }

        public DoipSocketNegativeAck(DoipSocketNegativeAck message, bool truncate)
            : base(message, truncate)
        {
        }

        /// <summary>
        /// The generated frame has payload type 0x8003, so ToString formats it as NACK with the
        /// result name.
        /// </summary>
        private static byte[] CreateByteMessage(ushort sa, ushort ta, DoIp_Result doIpResult)
        {
            var message = new DiagnosticMessageNegativeAck(sa, ta, doIpResult);
            return message.Bytes;
        }
    }

    #endregion
}
