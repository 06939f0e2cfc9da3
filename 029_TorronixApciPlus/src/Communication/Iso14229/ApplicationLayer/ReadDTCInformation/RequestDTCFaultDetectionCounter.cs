/*
 * Fault-detection-counter request; it adds no parameters, so its message is just the SI byte and
 * the subfunction.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class RequestDTCFaultDetectionCounter : RequestParams
    {
        public RequestDTCFaultDetectionCounter() :
            base(ReadDTCSubfunction.reportDTCFaultDetectionCounter)
        {
        }
    }
}
