/*
 * Parses a severity-information-of-DTC response by passing the bytes and this subfunction to the
 * shared severity parser.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class SeverityInformationOfDTCConfirmParams : SeverityConfirmParams
    {
        public SeverityInformationOfDTCConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportSeverityInformationOfDTC)
        {
        }
    }
}
