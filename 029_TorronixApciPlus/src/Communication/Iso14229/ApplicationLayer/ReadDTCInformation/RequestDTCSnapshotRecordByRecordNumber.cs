/*
 * Builds the snapshot-record-by-record-number request. After the SI byte and the subfunction, the
 * message ends with the one-byte record number, which must be set in the field before the message
 * is built.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class RequestDTCSnapshotRecordByRecordNumber : RequestParams
    {
        public byte DTCSnapshotRecordNumber;

        public RequestDTCSnapshotRecordByRecordNumber() :
            base(ReadDTCSubfunction.reportDTCSnapshotRecordByRecordNumber)
        {
        }

        protected override void CompleteMessage(List<byte> message)
        {
            message.Add(DTCSnapshotRecordNumber);
        }
    }
}
