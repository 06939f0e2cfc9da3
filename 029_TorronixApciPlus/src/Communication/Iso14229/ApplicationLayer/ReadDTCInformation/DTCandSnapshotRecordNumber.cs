namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// One snapshot identification record: three DTC bytes followed by a snapshot record number.
    /// </summary>
    public struct DTCandSnapshotRecordNumber
    {
        public Dtc DTC;

        public byte DTCSnapshotRecordNumber;
    }
}
