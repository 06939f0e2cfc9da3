/*
 * Parses a severity-mask-record response by passing the bytes and this report's subfunction to the
 * shared severity parser.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class DTCBySeverityMaskRecordConfirmParams : SeverityConfirmParams
    {
        public DTCBySeverityMaskRecordConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportDTCBySeverityMaskRecord)
        {
        }
    }
}
