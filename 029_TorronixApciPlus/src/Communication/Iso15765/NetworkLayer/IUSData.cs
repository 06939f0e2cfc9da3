/*
 * Request sends message data of a given length. Confirm reports the outcome of a send, and
 * Indication delivers incoming data with its result and timestamp.
 */
using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IUSData
    {
        #region Events
        event USData.IndicationDelegate Indication;
        event USData.ConfirmDelegate Confirm;
        #endregion

        #region Procedures
        void Request(MessageType messageType, AI ai, byte[] messageData, UInt32 length);
        #endregion
    }
}
