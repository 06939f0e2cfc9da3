/*
 * Parses a supported-DTC response; the shared DTC-and-status parser decodes it and checks it
 * against this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class SupportedDTCConfirmParams : DtcAndStatusConfirmParams
    {
        public SupportedDTCConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportSupportedDTC)
        {
        }
    }
}
