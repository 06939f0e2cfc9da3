using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Asks for an extended data record of one DTC in a user defined memory; the memory selection
    /// follows the record number.
    /// </summary>
    public class RequestUserDefDTCExtDataRecordByDTCNumber : RequestExtendedDTC
    {
        public byte MemorySelection = (byte)RequestUserDefMemoryDTCSnapshotRecordByDTCNumber.Memory.UserDefMemory;

        public RequestUserDefDTCExtDataRecordByDTCNumber() :
            base(ReadDTCSubfunction.reportUserDefMemoryDTCExtDataRecordByDTCNumber)
        {
        }

        protected override void CompleteMessage(List<byte> message)
        {
            base.CompleteMessage(message);
            message.Add(MemorySelection);
        }
    }
}
