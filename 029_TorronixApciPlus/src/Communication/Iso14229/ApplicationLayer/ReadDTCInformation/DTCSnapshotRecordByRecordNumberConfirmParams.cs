/*
 * Decodes a snapshot-record-by-record-number response. It compares byte 1 with the expected
 * subfunction and requires at least three bytes. It keeps everything after the first two bytes as
 * raw snapshot data and does not parse it further.
 */
using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    public class DTCSnapshotRecordByRecordNumberConfirmParams : ConfirmParams
    {
        public byte[] SnapshotData;

        public DTCSnapshotRecordByRecordNumberConfirmParams(AI ai, byte[] response) :
            base(ReadDTCSubfunction.reportDTCSnapshotRecordByRecordNumber, ai)
        {
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");

            if (response.Length < 3)
                BaseConfirmParams.MessageTooShort(response.Length, "DTCSnapshotRecordNumber");
            // Bytes 0 and 1 are skipped, so a 10-byte response gives an 8-byte snapshot copy.
            SnapshotData = new byte[response.Length - 2];
            Array.Copy(response, 2, SnapshotData, 0, SnapshotData.Length);
        }
    }
}
