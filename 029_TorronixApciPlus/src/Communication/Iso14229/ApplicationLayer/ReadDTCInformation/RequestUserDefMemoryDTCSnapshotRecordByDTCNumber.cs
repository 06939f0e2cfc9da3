using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Asks for a snapshot record of one DTC in a user defined memory; the memory selection
    /// follows the record number.
    /// </summary>
    public class RequestUserDefMemoryDTCSnapshotRecordByDTCNumber : RequestDTCSnapshotRecordByDTCNumber
    {
        /// <summary>
        /// The memory selection values.
        /// </summary>
        public enum Memory : byte
        {
            UserDefMemory = 0x01,
        }

        public Memory MemorySelection = Memory.UserDefMemory;

        public RequestUserDefMemoryDTCSnapshotRecordByDTCNumber() :
            base(ReadDTCSubfunction.reportUserDefMemoryDTCSnapshotRecordByDTCNumber)
        {
        }

        protected override void CompleteMessage(List<byte> message)
        {
            base.CompleteMessage(message);
            message.Add((byte)MemorySelection);
        }
    }
}
