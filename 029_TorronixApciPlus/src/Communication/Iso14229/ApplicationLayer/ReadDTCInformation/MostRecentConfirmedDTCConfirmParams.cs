/*
 * Parses a most-recent-confirmed-DTC response; the shared DTC-and-status parser decodes it and
 * checks this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class MostRecentConfirmedDTCConfirmParams : DtcAndStatusConfirmParams
    {
        public MostRecentConfirmedDTCConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportMostRecentConfirmedDTC)
        {
        }
    }
}
