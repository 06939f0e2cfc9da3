using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// DTCs of one readiness group: service, subfunction, functional group (0x33), availability
    /// mask, format identifier, readiness group, then four-byte DTC-and-status records.
    /// </summary>
    public class DTCByDTCReadinessGroupIdentifierConfirmParams : ConfirmParams
    {
        private const byte expectedFunctionalGroupIdentifier = 0x33;

        public byte FunctionalGroupIdentifier;

        public byte DTCStatusAvailabilityMask;

        public byte DTCFormatIdentifier;

        public byte ReadinessGroupIdentifier;

        public DTCandStatus[] DTCandStatusRecord;

        public DTCByDTCReadinessGroupIdentifierConfirmParams(AI ai, byte[] response) :
            base(ReadDTCSubfunction.reportDTCInformationByDTCReadinessGroupIdentifier, ai)
        {
            // Byte 0, the service byte, is not checked here. Byte 1 must echo the report type
            // 0x56.
            if (response.Length < 2)
                BaseConfirmParams.MessageTooShort(response.Length, "reportType");
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");
            // Each length check comes before the index it guards. Moving a read above its check
            // would read past the reply.
            if (response.Length < 3)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(FunctionalGroupIdentifier));
            // Only functional group 0x33 passes, and the field is set after the check.
            if (expectedFunctionalGroupIdentifier != response[2])
                BaseConfirmParams.MessageContentInvalid($"Invalid functional group identifier. Expected: {expectedFunctionalGroupIdentifier}, actual: {response[2]}.");
            FunctionalGroupIdentifier = response[2];
            if (response.Length < 4)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCStatusAvailabilityMask));
            DTCStatusAvailabilityMask = response[3];
            if (response.Length < 5)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCFormatIdentifier));
            DTCFormatIdentifier = response[4];
            if (response.Length < 6)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(ReadinessGroupIdentifier));
            ReadinessGroupIdentifier = response[5];
            // The six header bytes are skipped. A 14-byte reply leaves 8 bytes, which is two
            // four-byte records in the layout above.
            DTCandStatusRecord = DtcAndStatusConfirmParams.Decode(response, 6);
        }
    }
}
