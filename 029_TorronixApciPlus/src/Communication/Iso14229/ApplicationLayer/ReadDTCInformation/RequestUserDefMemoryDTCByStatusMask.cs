using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Asks for the DTCs of a user defined memory whose status matches DTCStatusMask; the memory
    /// selection follows the mask.
    /// </summary>
    public class RequestUserDefMemoryDTCByStatusMask : RequestByStatusMask
    {
        public byte MemorySelection = (byte)RequestUserDefMemoryDTCSnapshotRecordByDTCNumber.Memory.UserDefMemory;

        public RequestUserDefMemoryDTCByStatusMask() :
            base(ReadDTCSubfunction.reportUserDefMemoryDTCByStatusMask)
        {
        }

        protected override void CompleteMessage(List<byte> message)
        {
            base.CompleteMessage(message);
            message.Add(MemorySelection);
        }
    }
}
