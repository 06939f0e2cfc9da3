using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Shared decoder for the DTC-and-status replies, in byte order: service, subfunction,
    /// availability mask, then four-byte records (three DTC bytes and the status).
    /// </summary>
    public abstract class DtcAndStatusConfirmParams : ConfirmParams
    {
        public byte DTCStatusAvailabilityMask;

        public DTCandStatus[] DTCandStatusRecord;

        protected DtcAndStatusConfirmParams(AI ai, byte[] response, ReadDTCSubfunction rt) :
            base(rt, ai)
        {
            if (response.Length < 2)
                BaseConfirmParams.MessageTooShort(response.Length, "reportType");
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");
            if (response.Length < 3)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCStatusAvailabilityMask));
            DTCStatusAvailabilityMask = response[2];
            DTCandStatusRecord = Decode(response, 3);
        }

        /// <summary>
        /// Reads the four-byte records from offset to the end of the reply.
        /// </summary>
        internal static DTCandStatus[] Decode(byte[] response, int offset)
        {
            int remainingBytes = response.Length - offset;
            if (remainingBytes % 4 != 0)
                BaseConfirmParams.MessageContentInvalid("Bad message length. Incomplete DTCAndStatusRecord.");
            var records = new DTCandStatus[remainingBytes / 4];
            for (int i = 0; i < records.Length; i++)
            {
                int at = offset + (i * 4);
                records[i].DTC = new Dtc(response[at], response[at + 1], response[at + 2]);
                records[i].statusOfDtc = (DtcStatusByte)response[at + 3];
            }
            return records;
        }
    }
}
