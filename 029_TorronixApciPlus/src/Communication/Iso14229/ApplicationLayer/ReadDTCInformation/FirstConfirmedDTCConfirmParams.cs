/*
 * Parses a first-confirmed-DTC response; the shared DTC-and-status parser decodes it and checks
 * this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class FirstConfirmedDTCConfirmParams : DtcAndStatusConfirmParams
    {
        public FirstConfirmedDTCConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportFirstConfirmedDTC)
        {
        }
    }
}
