using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Snapshot reply for one DTC: SnapshotData holds the snapshot records (each a record number,
    /// the number of identifiers and the identifiers with their data) as received.
    /// </summary>
    public class DTCSnapshotRecordByDTCNumberConfirmParams : DtcRecordConfirmParams
    {
        public byte[] SnapshotData => Records;

        public DTCSnapshotRecordByDTCNumberConfirmParams(AI ai, byte[] response) :
            this(ai, response, ReadDTCSubfunction.reportDTCSnapshotRecordByDTCNumber, false)
        {
        }

        protected DTCSnapshotRecordByDTCNumberConfirmParams(AI ai, byte[] response, ReadDTCSubfunction rt, bool withMemorySelection) :
            base(ai, response, rt, withMemorySelection)
        {
        }
    }
}
