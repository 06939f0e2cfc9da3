/*
 * Callbacks that a request handler receives from the ISO 15765 network layer: indications of
 * complete messages, send confirmations, first-frame notices that carry only the total length, and
 * timeouts.
 */
using System;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler
{
    interface IReceiver
    {
        /// <summary>
        /// Read only the first length bytes of messageData.
        /// </summary>
        void Indication(MessageType messageType, AI ai, byte[] messageData, uint length, Result result, uint timestamp);

        void Confirm(MessageType messageType, AI ai, Result result, uint timestamp, Exception exception);

        void IndicationFF(MessageType messageType, AI ai, uint length, uint timestamp);

        void Timeout(TimeoutType reason, AI ai, Exception exception);
    }
}
