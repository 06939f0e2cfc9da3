/*
 * Parses a permanent-status DTC response; the shared DTC-and-status parser decodes it and checks
 * it against this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class DTCWithPermanentStatusConfirmParams : DtcAndStatusConfirmParams
    {
        public DTCWithPermanentStatusConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportDTCWithPermanentStatus)
        {
        }
    }
}
