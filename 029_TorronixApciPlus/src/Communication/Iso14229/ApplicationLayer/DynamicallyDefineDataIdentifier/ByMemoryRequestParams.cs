using System.Collections.Generic;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier
{
    /// <summary>
    /// Define-by-memory-address request: target identifier, the address and length format byte
    /// (size width in the high nibble, address width in the low one), then address and size of
    /// each record in insertion order, big-endian.
    /// </summary>
    public class ByMemoryRequestParams : BaseDynamicDidRequestParams
    {
        protected List<MemoryRecord> records;

        public ByMemoryRequestParams()
        {
            subFunction = DynamicallyDefineDataIdentifierSubFunction.defineByMemoryAddress;
            records = new List<MemoryRecord>();
        }

        public byte NumberOfBytesInAddress { get; set; }

        public byte NumberOfBytesInSize { get; set; }

        public void Add(MemoryRecord rec)
        {
            records.Add(rec);
        }

        protected override void CompleteMessage(List<byte> message)
        {
            message.Add((byte)(dynamicalDid >> 8));
            message.Add((byte)(dynamicalDid & 0x00FF));
            message.Add((byte)(((NumberOfBytesInSize & 0xF) << 4) | (NumberOfBytesInAddress & 0xF)));
            foreach (MemoryRecord record in records)
            {
                BitConverterEx.AddBytesToListBigEndian(message, record.MemoryAddress, NumberOfBytesInAddress);
                BitConverterEx.AddBytesToListBigEndian(message, record.Size, NumberOfBytesInSize);
            }
        }
    }
}
