/*
 * Mirror-memory extended-data-record-by-DTC-number request; it only fixes the subfunction and
 * relies on the extended-DTC base for the parameters that follow it.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class RequestMirrorMemoryDTCExtendedDataRecordByDTCNumber : RequestExtendedDTC
    {
        public RequestMirrorMemoryDTCExtendedDataRecordByDTCNumber() :
            base(ReadDTCSubfunction.reportMirrorMemoryDTCExtendedDataRecordByDTCNumber)
        {
        }
    }
}
