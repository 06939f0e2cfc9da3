/*
 * Builds ReadMemoryByAddress requests and wraps the data of a positive response. GetMessage writes
 * the service id, then a format byte that packs the size and address widths, then the address and
 * size in big-endian order. Any width left at 0 is replaced by the minimum byte count that
 * BitConverterEx computes, and that count is stored back on the property. ConfirmParams copies
 * every response byte after the first into DataRecord.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadMemoryByAddress
{
    class NamespaceDoc
    { }

    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(ApciPlus.Utilities.AI ai,  byte[] messageData, int length) : 
            base(ai, (byte)0x63, Result.Positive)
        {
            // Drops byte 0 of the response, so a length of 5 gives a 4-byte record taken from
            // messageData[1..4].
            this.DataRecord = new byte[length-1];
            Array.Copy(messageData, 1, this.DataRecord, 0, length - 1);
        }

        public byte[] DataRecord { get; set; }
    }

    public class RequestParams : BaseRequestParams
    {
        public byte BytesInAddress { get; set; }
        public byte BytesInSize { get; set; }
        public UInt64 Address { get; set; }
        public UInt64 Size { get; set; }

        public override byte[] GetMessage(byte SI)
        {
            var ret = new List<byte>() { SI };
            if (this.BytesInAddress == 0)
            {
                // The computed width is written back to the property, so later calls reuse it even
                // if Address changes.
                this.BytesInAddress = BitConverterEx.GetMinNumOfBytes(this.Address);
            }
            if (this.BytesInSize == 0)
            {
                this.BytesInSize = BitConverterEx.GetMinNumOfBytes(this.Size);
            }
            // The size width goes in the high nibble and the address width in the low nibble, so
            // size 2 and address 4 give 0x24.
            ret.Add((byte)(((this.BytesInSize & 0x0F) << 4) + (this.BytesInAddress & 0x0F)));
            BitConverterEx.AddBytesToListBigEndian(ret, this.Address, this.BytesInAddress);
            BitConverterEx.AddBytesToListBigEndian(ret, this.Size, this.BytesInSize);
            return ret.ToArray();
        }
    }
}
