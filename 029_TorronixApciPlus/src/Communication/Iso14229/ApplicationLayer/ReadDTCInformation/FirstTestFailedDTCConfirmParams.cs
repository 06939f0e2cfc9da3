/*
 * Parses a first-test-failed-DTC response; the shared DTC-and-status parser decodes it and checks
 * this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class FirstTestFailedDTCConfirmParams : DtcAndStatusConfirmParams
    {
        public FirstTestFailedDTCConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportFirstTestFailedDTC)
        {
        }
    }
}
