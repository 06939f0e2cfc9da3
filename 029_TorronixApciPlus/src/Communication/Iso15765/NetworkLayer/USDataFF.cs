/*
 * Declares the USDataFF indication signature. It reports message type, AI, length and timestamp
 * but carries no message bytes.
 */
using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public static class USDataFF
    {
        #region Delegates
        public delegate void IndicationDelegate(
            MessageType messageType,
            AI ai,
            UInt32 length,
            UInt32 timestamp);
        #endregion
    }
}
