/*
 * Declares the two USData callback signatures. The indication carries the message bytes, length,
 * Result and timestamp. The confirm carries the Result, timestamp and an Exception instead of
 * data.
 */
using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public static class USData
    {
        #region Delegates
        public delegate void IndicationDelegate(
            MessageType messageType,
            AI ai,
            byte[] messageData,
            UInt32 length,
            Result result,
            UInt32 timestamp);

        public delegate void ConfirmDelegate(
            MessageType messageType,
            AI ai,
            Result result,
            UInt32 timestamp,
            Exception exception);
        #endregion
    }
}
