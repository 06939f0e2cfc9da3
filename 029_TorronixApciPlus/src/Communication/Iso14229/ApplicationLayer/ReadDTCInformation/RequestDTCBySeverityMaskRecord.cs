/*
 * Severity-mask-record request; it only fixes the subfunction, and the base class appends both
 * masks.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class RequestDTCBySeverityMaskRecord : RequestBySeverityMask
    {
        public RequestDTCBySeverityMaskRecord() :
            base(ReadDTCSubfunction.reportDTCBySeverityMaskRecord)
        {
        }
    }
}
