using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// WWH-OBD permanent DTC reply: service, subfunction, functional group (0x33), availability
    /// mask, format identifier, then four-byte DTC-and-status records.
    /// </summary>
    public class EmissionRelatedWWHOBDDTCWithPermanentStatusConfirmParams : ConfirmParams
    {
        private const byte expectedFunctionalGroupIdentifier = 0x33;

        public byte FunctionalGroupIdentifier;

        public byte DTCStatusAvailabilityMask;

        public byte DTCFormatIdentifier;

        public DTCandStatus[] DTCandStatusRecord;

        public EmissionRelatedWWHOBDDTCWithPermanentStatusConfirmParams(AI ai, byte[] response) :
            base(ReadDTCSubfunction.reportWWHOBDDTCWithPermanentStatus, ai)
        {
            // Byte 0, the service byte, is not checked. Byte 1 must echo report type 0x55.
            if (response.Length < 2)
                BaseConfirmParams.MessageTooShort(response.Length, "reportType");
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");
            // Each length check precedes the index it guards, so the order of check and read must
            // stay.
            if (response.Length < 3)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(FunctionalGroupIdentifier));
            // Only functional group 0x33 passes, and the field is set only after the check.
            if (expectedFunctionalGroupIdentifier != response[2])
                BaseConfirmParams.MessageContentInvalid($"Invalid functional group identifier. Expected: {expectedFunctionalGroupIdentifier}, actual: {response[2]}.");
            FunctionalGroupIdentifier = response[2];
            if (response.Length < 4)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCStatusAvailabilityMask));
            DTCStatusAvailabilityMask = response[3];
            if (response.Length < 5)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCFormatIdentifier));
            DTCFormatIdentifier = response[4];
            // Unlike the readiness-group reply there is no group byte, so records start at offset
            // 5, not 6.
            DTCandStatusRecord = DtcAndStatusConfirmParams.Decode(response, 5);
        }
    }
}
