using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Asks for a snapshot record of one DTC: the three DTC bytes, high byte first, then the
    /// snapshot record number (0xFF for all records).
    /// </summary>
    public class RequestDTCSnapshotRecordByDTCNumber : RequestParams
    {
        public Dtc DTCMaskRecord;

        public byte DTCSnapshotRecordNumber;

        public RequestDTCSnapshotRecordByDTCNumber() :
            base(ReadDTCSubfunction.reportDTCSnapshotRecordByDTCNumber)
        {
        }

        protected RequestDTCSnapshotRecordByDTCNumber(ReadDTCSubfunction sf) :
            base(sf)
        {
        }

        protected override void CompleteMessage(List<byte> message)
        {
            message.Add(DTCMaskRecord.HighByte);
            message.Add(DTCMaskRecord.MiddleByte);
            message.Add(DTCMaskRecord.LowByte);
            message.Add(DTCSnapshotRecordNumber);
        }
    }
}
