/*
 * Copies a received DoIP frame out of a receive buffer for logging.
 */
using System.Net.Sockets;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    #region DoipSocketRcvMessage

    class DoipSocketRcvMessage : DoipRcvMessageBase, ILogTraffic
    {
        /// <summary>
        /// Reads from FreeIndex, where the newest bytes were written, so it must be built before
        /// AccountForReadBytes moves that index.
        /// </summary>
        public DoipSocketRcvMessage(ReceiveState<Socket> receiveState, int length)
            : base(receiveState.Buffer.Array, receiveState.Buffer.FreeIndex, length)
        {
        }

        public DoipSocketRcvMessage(DoipSocketRcvMessage message, bool truncate)
            : base(message, truncate)
        {
        }
    }

    #endregion
}
