using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Shared decoder for the replies about one DTC, in byte order: service, subfunction, for the
    /// user defined memory the memory selection, three DTC bytes and the status, then the records
    /// that are kept unparsed.
    /// </summary>
    public abstract class DtcRecordConfirmParams : ConfirmParams
    {
        public byte MemorySelection;

        public Dtc DTC;

        public DtcStatusByte statusOfDTC;

        protected byte[] Records;

        protected DtcRecordConfirmParams(AI ai, byte[] response, ReadDTCSubfunction rt, bool withMemorySelection) :
            base(rt, ai)
        {
            if (response.Length < 2)
                BaseConfirmParams.MessageTooShort(response.Length, "reportType");
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");
            int at = 2;
            if (withMemorySelection)
            {
                if (response.Length < 3)
                    BaseConfirmParams.MessageTooShort(response.Length, nameof(MemorySelection));
                MemorySelection = response[at++];
            }
            if (response.Length < at + 3)
                BaseConfirmParams.MessageTooShort(response.Length, "DTCAndStatusRecord");
            DTC = new Dtc(response[at], response[at + 1], response[at + 2]);
            at += 3;
            if (response.Length < at + 1)
                BaseConfirmParams.MessageTooShort(response.Length, "statusOfDTC");
            statusOfDTC = (DtcStatusByte)response[at++];
            Records = new byte[response.Length - at];
            Array.Copy(response, at, Records, 0, Records.Length);
        }
    }
}
