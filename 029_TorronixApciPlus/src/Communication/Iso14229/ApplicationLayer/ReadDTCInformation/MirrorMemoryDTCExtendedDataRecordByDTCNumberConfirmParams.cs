/*
 * Parses a mirror-memory extended-data-record-by-DTC-number response; the shared extended-data
 * parser decodes it and checks it against this subfunction.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class MirrorMemoryDTCExtendedDataRecordByDTCNumberConfirmParams : ExtendedDataConfirmParams
    {
        public MirrorMemoryDTCExtendedDataRecordByDTCNumberConfirmParams(AI ai, byte[] response) :
            base(ai, response, ReadDTCSubfunction.reportMirrorMemoryDTCExtendedDataRecordByDTCNumber)
        {
        }
    }
}
