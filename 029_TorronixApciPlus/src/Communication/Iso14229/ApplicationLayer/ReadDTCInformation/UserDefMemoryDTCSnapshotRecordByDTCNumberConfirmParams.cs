using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Snapshot reply for one DTC of a user defined memory; the memory selection precedes the DTC.
    /// </summary>
    public class UserDefMemoryDTCSnapshotRecordByDTCNumberConfirmParams : DTCSnapshotRecordByDTCNumberConfirmParams
    {
        public UserDefMemoryDTCSnapshotRecordByDTCNumberConfirmParams(AI ai, byte[] response) :
            base(ai, response, ReadDTCSubfunction.reportUserDefMemoryDTCSnapshotRecordByDTCNumber, true)
        {
        }
    }
}
