/*
 * Decodes the count-style report responses for several subclasses, and each subclass supplies its
 * own subfunction. After byte 1 is matched against that subfunction, it reads the availability
 * mask from byte 2, the format identifier from byte 3 and a 16-bit count from bytes 4 and 5. It
 * checks the length before reading each field, so a short response is reported by the name of the
 * first missing field.
 */
using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public abstract class NumberOfDTCConfirmParams : ConfirmParams
    {
        public byte DTCStatusAvailabilityMask;
        public byte DTCFormatIdentifier;
        public UInt16 DTCCount;

        public NumberOfDTCConfirmParams(AI ai, byte[] response, ReadDTCSubfunction rt) :
            base(rt, ai)
        {
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");

            if (response.Length < 3)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCStatusAvailabilityMask));
            DTCStatusAvailabilityMask = response[2];

            if (response.Length < 4)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCFormatIdentifier));
            DTCFormatIdentifier = response[3];

            if (response.Length < 6)
                BaseConfirmParams.MessageTooShort(response.Length, nameof(DTCCount));
            // The high byte comes first: bytes 0x01 and 0x2C give 1 * 256 + 44 = 300.
            DTCCount = (UInt16)(response[4] * (UInt16)256 + (UInt16)response[5]);
        }
    }
}
