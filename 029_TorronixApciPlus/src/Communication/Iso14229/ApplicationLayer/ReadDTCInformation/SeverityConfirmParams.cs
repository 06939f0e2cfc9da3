using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Shared decoder for the severity replies, in byte order: service, subfunction, availability
    /// mask, then six-byte records (severity, functional unit, three DTC bytes and the status).
    /// </summary>
    public abstract class SeverityConfirmParams : ConfirmParams
    {
        public byte DTCStatusAvailabilityMask;

        public DTCandSeverity[] DTCAndSeverityRecord;

        /// <summary>
        /// rt comes from the derived class, so one layout serves every severity report type.
        /// </summary>
        protected SeverityConfirmParams(AI ai, byte[] response, ReadDTCSubfunction rt) :
            base(rt, ai)
        {
            if (response.Length < 2)
                BaseConfirmParams.MessageTooShort(response.Length, "reportType");
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");
            if (response.Length < 3)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCStatusAvailabilityMask));
            DTCStatusAvailabilityMask = response[2];
            // Three header bytes come first, and the rest must be whole six-byte records.
            int remainingBytes = response.Length - 3;
            if (remainingBytes % 6 != 0)
                BaseConfirmParams.MessageContentInvalid("Bad message length. Incomplete DTCAndSeverityRecord.");
            DTCAndSeverityRecord = new DTCandSeverity[remainingBytes / 6];
            for (int i = 0; i < DTCAndSeverityRecord.Length; i++)
            {
                // A 15-byte reply holds two records. Record 1 starts at 9, with DTC bytes 11 to 13
                // and the status at 14.
                int at = 3 + (i * 6);
                // Casting a raw byte to the enum keeps any value, whether or not it has a named
                // member.
                DTCAndSeverityRecord[i].DTCSeverity = (DtcSeverity)response[at];
                DTCAndSeverityRecord[i].DTCFunctionalUnit = response[at + 1];
                DTCAndSeverityRecord[i].DTC = new Dtc(response[at + 2], response[at + 3], response[at + 4]);
                DTCAndSeverityRecord[i].statusOfDTC = (DtcStatusByte)response[at + 5];
            }
        }
    }
}
