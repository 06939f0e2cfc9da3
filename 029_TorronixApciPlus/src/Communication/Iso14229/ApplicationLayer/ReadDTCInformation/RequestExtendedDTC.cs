using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation
{
    /// <summary>
    /// Base for the extended data requests about one DTC: the three DTC bytes, high byte first,
    /// then the extended data record number.
    /// </summary>
    public abstract class RequestExtendedDTC : RequestParams
    {
        public Dtc DTCMaskRecord;

        public byte DTCExtendedDataRecordNumber;

        protected RequestExtendedDTC(ReadDTCSubfunction sf) :
            base(sf)
        {
        }

        protected override void CompleteMessage(List<byte> message)
        {
            message.Add(DTCMaskRecord.HighByte);
            message.Add(DTCMaskRecord.MiddleByte);
            message.Add(DTCMaskRecord.LowByte);
            message.Add(DTCExtendedDataRecordNumber);
        }
    }
}
