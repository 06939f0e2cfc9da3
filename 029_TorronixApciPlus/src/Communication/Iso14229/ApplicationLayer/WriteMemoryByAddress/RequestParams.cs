/*
 * Builds a WriteMemoryByAddress request from SI, a format byte, the big-endian address, the
 * big-endian size and the data record. A width of 0 is replaced with the result of
 * BitConverterEx.GetMinNumOfBytes and written back to the property, so calling GetMessage changes
 * the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.WriteMemoryByAddress
{
    public class RequestParams : BaseRequestParams
    {
        public byte BytesInAddress { get; set; }
        public byte BytesInSize { get; set; }
        public ulong Address { get; set; }
        public ulong Size { get; set; }
        public byte[] DataRecord { get; set; }

        public override byte[] GetMessage(byte SI)
        {
            List<byte> message = new List<byte>();

            message.Add(SI);

            if (this.BytesInAddress == 0)
            {
                this.BytesInAddress = BitConverterEx.GetMinNumOfBytes(this.Address);
            }
            if (this.BytesInSize == 0)
            {
                this.BytesInSize = BitConverterEx.GetMinNumOfBytes(this.Size);
            }

            // The size width goes in the high nibble and the address width in the low nibble, each
            // masked to 4 bits. A size width of 2 with an address width of 4 gives 0x24.
            message.Add((byte)(((this.BytesInSize & 0xF) << 4) + (this.BytesInAddress & 0xF)));
            BitConverterEx.AddBytesToListBigEndian(message, this.Address, this.BytesInAddress);
            BitConverterEx.AddBytesToListBigEndian(message, this.Size, this.BytesInSize);

            // The record must be non-null and exactly Size bytes long, so Size 0x80 needs 128
            // bytes. Otherwise the method throws and returns no message.
            if (DataRecord != null && DataRecord.Length == (long) Size)
            {
                message.AddRange(DataRecord);
            }
            else
            {
                throw new Exception("DataRecord length doesn't match memorySize.");
            }

            return message.ToArray();
        }
    }
}
