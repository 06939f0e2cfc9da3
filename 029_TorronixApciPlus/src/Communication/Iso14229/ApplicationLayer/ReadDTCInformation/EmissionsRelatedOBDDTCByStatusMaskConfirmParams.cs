/*
 * Parses an emissions-related OBD by-status-mask response, handing the bytes and this subfunction
 * to the shared DTC-and-status parser.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class EmissionsRelatedOBDDTCByStatusMaskConfirmParams : DtcAndStatusConfirmParams
    {
        public EmissionsRelatedOBDDTCByStatusMaskConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportEmissionsRelatedOBDDTCByStatusMask)
        {
        }
    }
}
