/*
 * Most-recent-confirmed-DTC request; it takes no parameters, so its message is only two bytes.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class RequestMostRecentConfirmedDTC : RequestParams
    {
        public RequestMostRecentConfirmedDTC() :
            base(ReadDTCSubfunction.reportMostRecentConfirmedDTC)
        {
        }
    }
}
