using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Fault detection counter reply: service, subfunction, then four-byte records (three DTC
    /// bytes and the counter).
    /// </summary>
    public class DTCFaultDetectionCounterConfirmParams : ConfirmParams
    {
        public DTCandCounter[] DTCFaultDetectionCounterRecord;

        public DTCFaultDetectionCounterConfirmParams(AI ai, byte[] response) :
            base(ReadDTCSubfunction.reportDTCFaultDetectionCounter, ai)
        {
            if (response.Length < 2)
                BaseConfirmParams.MessageTooShort(response.Length, "reportType");
            if ((byte)reportType != response[1])
                BaseConfirmParams.MessageContentInvalid($"Subfunction mismatch. Expected: {reportType}, actual: {response[1]}.");
            // Two header bytes precede the records, and the rest must split into whole four-byte
            // records.
            int remainingBytes = response.Length - 2;
            if (remainingBytes % 4 != 0)
                BaseConfirmParams.MessageContentInvalid("Bad message length. Incomplete DTCFaultDetectionCounterRecord.");
            // A 10-byte reply leaves 8 bytes and gives two records. A 2-byte reply gives an empty
            // array.
            DTCFaultDetectionCounterRecord = new DTCandCounter[remainingBytes / 4];
            for (int i = 0; i < DTCFaultDetectionCounterRecord.Length; i++)
            {
                // Record i starts at 2 + 4i, so record 1 spans bytes 6 to 9.
                int at = 2 + (i * 4);
                DTCFaultDetectionCounterRecord[i].DTC = new Dtc(response[at], response[at + 1], response[at + 2]);
                DTCFaultDetectionCounterRecord[i].DTCFaultDetectionCounter = response[at + 3];
            }
        }
    }
}
