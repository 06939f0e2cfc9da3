/*
 * Parses a by-status-mask response; the shared DTC-and-status parser does all the decoding and
 * checks it against this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class DTCByStatusMaskConfirmParams : DtcAndStatusConfirmParams
    {
        public DTCByStatusMaskConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportDTCByStatusMask)
        {
        }
    }
}
