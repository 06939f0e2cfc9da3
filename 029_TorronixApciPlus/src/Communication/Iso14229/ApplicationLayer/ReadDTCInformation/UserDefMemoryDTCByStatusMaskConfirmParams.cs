using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// DTC-by-status-mask reply of a user defined memory, in byte order: service, subfunction,
    /// memory selection, availability mask, then four-byte DTC-and-status records.
    /// </summary>
    public class UserDefMemoryDTCByStatusMaskConfirmParams : ConfirmParams
    {
        public byte MemorySelection;

        public byte DTCStatusAvailabilityMask;

        public DTCandStatus[] DTCandStatusRecord;

        public UserDefMemoryDTCByStatusMaskConfirmParams(AI ai, byte[] response) :
            base(ReadDTCSubfunction.reportUserDefMemoryDTCByStatusMask, ai)
        {
            if (response.Length < 2)
                BaseConfirmParams.MessageTooShort(response.Length, "reportType");
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");
            // Memory selection sits at byte 2, ahead of the mask, unlike the other replies where
            // the mask comes first.
            if (response.Length < 3)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(MemorySelection));
            MemorySelection = response[2];
            if (response.Length < 4)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCStatusAvailabilityMask));
            DTCStatusAvailabilityMask = response[3];
            // Records begin after four header bytes: service, subfunction, memory selection and
            // mask.
            DTCandStatusRecord = DtcAndStatusConfirmParams.Decode(response, 4);
        }
    }
}
