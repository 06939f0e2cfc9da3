/*
 * Emissions-related OBD by-status-mask request; it only fixes the subfunction, and the base class
 * appends the mask.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class RequestEmissionsRelatedOBDDTCByStatusMask : RequestByStatusMask
    {
        public RequestEmissionsRelatedOBDDTCByStatusMask() :
            base(ReadDTCSubfunction.reportEmissionsRelatedOBDDTCByStatusMask)
        {
        }
    }
}
