/*
 * Count-by-status-mask request; it only fixes the subfunction, and the base class appends the
 * status mask.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class RequestNumberOfDTCByStatusMask : RequestByStatusMask
    {
        public RequestNumberOfDTCByStatusMask() :
            base(ReadDTCSubfunction.reportNumberOfDTCByStatusMask)
        {
        }
    }
}
