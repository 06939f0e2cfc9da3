/*
 * Extended-data-record-by-DTC-number request; it only fixes the subfunction and relies on the
 * extended-DTC base for its parameters.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class RequestDTCExtendedDataRecordByDTCNumber : RequestExtendedDTC
    {
        public RequestDTCExtendedDataRecordByDTCNumber() :
            base(ReadDTCSubfunction.reportDTCExtendedDataRecordByDTCNumber)
        {
        }
    }
}
