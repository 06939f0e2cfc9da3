/*
 * Parses a mirror-memory by-status-mask response by passing the bytes and this subfunction to the
 * shared DTC-and-status parser.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class MirrorMemoryDTCByStatusMaskConfirmParams : DtcAndStatusConfirmParams
    {
        public MirrorMemoryDTCByStatusMaskConfirmParams(AI ai, byte[] response)
            : base(ai, response, ReadDTCSubfunction.reportMirrorMemoryDTCByStatusMask)
        {
        }
    }
}
