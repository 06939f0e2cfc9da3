/*
 * Follows the same layout as RequestDownload: the service id, DataFormatIdentifyer, the packed
 * size and address width byte, then Address and Size in big-endian order. ConfirmParams carries
 * only MaxNumberOfBlockLength. Address and Size are signed long and are cast to ulong for
 * encoding.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestUpload
{
    class NamespaceDoc
    { }

    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(AI ai) 
            : base(ai, 0x75, Result.Positive) 
        {
        }
        public long MaxNumberOfBlockLength { get; set; }
    };

    public class RequestParams : BaseRequestParams
    {
        public byte BytesInAddress { get; set; }
        public byte BytesInSize { get; set; }
        public long Address { get; set; }
        public long Size { get; set; }
        public byte DataFormatIdentifyer { get; set; }

        public override byte[] GetMessage(byte SI)
        {
            var ret = new List<byte>() { SI, this.DataFormatIdentifyer };
            // Widths of 4 for both size and address give 0x44.
            byte bytesInBoth = (byte)(this.BytesInSize << 4);
            bytesInBoth += (byte)(0x0F & this.BytesInAddress);
            ret.Add(bytesInBoth);
            // The cast to ulong keeps the bit pattern of the long value.
            BitConverterEx.AddBytesToListBigEndian(ret, (ulong)this.Address, this.BytesInAddress);
            BitConverterEx.AddBytesToListBigEndian(ret, (ulong)this.Size, this.BytesInSize);
            return ret.ToArray();
        }
    };
}
