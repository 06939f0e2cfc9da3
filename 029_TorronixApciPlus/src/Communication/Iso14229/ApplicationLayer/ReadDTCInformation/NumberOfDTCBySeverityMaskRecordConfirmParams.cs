/*
 * Parses a count-by-severity-mask-record response; the shared count parser reads the mask, format
 * and count for this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class NumberOfDTCBySeverityMaskRecordConfirmParams : NumberOfDTCConfirmParams
    {
        public NumberOfDTCBySeverityMaskRecordConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportNumberOfDTCBySeverityMaskRecord)
        {
        }
    }
}
