using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Snapshot identification reply: service, subfunction, then four-byte records (three DTC
    /// bytes and a snapshot record number).
    /// </summary>
    public class DTCSnapshotIdentificationConfirmParams : ConfirmParams
    {
        public DTCandSnapshotRecordNumber[] DtcAndSnapshotRecordNumbers;

        public DTCSnapshotIdentificationConfirmParams(AI ai, byte[] response) :
            base(ReadDTCSubfunction.reportDTCSnapshotIdentification, ai)
        {
            if (response.Length < 2)
                BaseConfirmParams.MessageTooShort(response.Length, "reportType");
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");
            // Everything after service and subfunction must form whole four-byte records, or the
            // message is reported invalid.
            int remainingBytes = response.Length - 2;
            if (remainingBytes % 4 != 0)
                BaseConfirmParams.MessageContentInvalid("Bad message length. Incomplete DTCRecord.");
            // A 14-byte reply leaves 12 bytes and gives three records. Exactly two bytes yields an
            // empty array.
            DtcAndSnapshotRecordNumbers = new DTCandSnapshotRecordNumber[remainingBytes / 4];
            for (int i = 0; i < DtcAndSnapshotRecordNumbers.Length; i++)
            {
                // Record i begins at 2 + 4i, and the byte at at + 3 is its snapshot record number.
                int at = 2 + (i * 4);
                DtcAndSnapshotRecordNumbers[i].DTC = new Dtc(response[at], response[at + 1], response[at + 2]);
                DtcAndSnapshotRecordNumbers[i].DTCSnapshotRecordNumber = response[at + 3];
            }
        }
    }
}
