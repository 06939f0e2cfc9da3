using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Reply listing the DTCs that support one extended data record: service, subfunction,
    /// availability mask, the record number, then four-byte DTC-and-status records.
    /// </summary>
    public class SupportedDTCExtendedRecordInformationConfirmParams : ConfirmParams
    {
        public byte DTCStatusAvailabilityMask;

        public byte DTCExtDataRecordNumber;

        public DTCandStatus[] DTCandStatusRecord;

        /// <summary>
        /// Uses report type 0x1A. A reply whose byte 1 differs goes to MessageContentInvalid.
        /// </summary>
        public SupportedDTCExtendedRecordInformationConfirmParams(AI ai, byte[] response) :
            base(ReadDTCSubfunction.reportDTCExtendedDataIdentification, ai)
        {
            // Byte 0, the service byte, is not checked here.
            if (response.Length < 2)
                BaseConfirmParams.MessageTooShort(response.Length, "reportType");
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");
            if (response.Length < 3)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCStatusAvailabilityMask));
            DTCStatusAvailabilityMask = response[2];
            // The mask is at byte 2 and the record number at byte 3, so records start at offset 4.
            if (response.Length < 4)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCExtDataRecordNumber));
            DTCExtDataRecordNumber = response[3];
            DTCandStatusRecord = DtcAndStatusConfirmParams.Decode(response, 4);
        }
    }
}
