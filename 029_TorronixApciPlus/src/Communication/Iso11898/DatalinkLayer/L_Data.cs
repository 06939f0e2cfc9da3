/*
 * Delegate types for CAN data link confirm and indication callbacks, plus the transfer status
 * reported on confirm.
 */
using System;

namespace Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer
{
    public static class L_Data
    {
        public delegate void ConfirmDelegate(Identifier identifier, TransferStatus transferStatus, Exception exception);
        public delegate void IndicationDelegate(Identifier identifier, byte dlc, byte[] data, uint timeStamp);
    }

    public enum TransferStatus
    {
        Complete,
        NotComplete,
    }
}
