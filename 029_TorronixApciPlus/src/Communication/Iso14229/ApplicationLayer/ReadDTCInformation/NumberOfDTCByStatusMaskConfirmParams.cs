/*
 * Parses a count-by-status-mask response; the shared count parser reads the mask, format and count
 * for this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class NumberOfDTCByStatusMaskConfirmParams : NumberOfDTCConfirmParams
    {
        public NumberOfDTCByStatusMaskConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportNumberOfDTCByStatusMask)
        {
        }
    }
}
