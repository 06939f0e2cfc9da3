/*
 * Parses a mirror-memory count-by-status-mask response; the shared count parser reads the mask,
 * format and count for this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class NumberOfMirrorMemoryDTCByStatusMaskConfirmParams : NumberOfDTCConfirmParams
    {
        public NumberOfMirrorMemoryDTCByStatusMaskConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportNumberOfMirrorMemoryDTCByStatusMask)
        {
        }
    }
}
