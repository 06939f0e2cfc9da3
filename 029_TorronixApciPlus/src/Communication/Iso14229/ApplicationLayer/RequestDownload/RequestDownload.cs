/*
 * Builds RequestDownload requests and holds the maximum block length of a positive response.
 * GetMessage writes the service id and DataFormatIdentifyer, then a byte with BytesInSize in the
 * high nibble and BytesInAddress in the low nibble. It then writes Address and Size big-endian at
 * those widths, and a width of 0 is used as given rather than computed.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestDownload
{
    class NamespaceDoc
    { }

    public class ConfirmParams : BaseConfirmParams
    {
        public ConfirmParams(ApciPlus.Utilities.AI ai)
            : base(ai, 0x74, Result.Positive)
        {
        }
        /// <summary>
        /// The constructor leaves this at 0.
        /// </summary>
        public UInt64 MaxNumberOfBlockLength { get; set; }
    };

    public class RequestParams : BaseRequestParams
    {
        public byte BytesInAddress { get; set; }
        public byte BytesInSize { get; set; }
        public UInt64 Address { get; set; }
        public UInt64 Size { get; set; }
        public byte DataFormatIdentifyer { get; set; }

        public override byte[] GetMessage(byte SI)
        {
            var ret = new List<byte>() { SI, this.DataFormatIdentifyer };
            // A size width of 3 and an address width of 4 combine to 0x34.
            byte bytesInBoth = (byte)(this.BytesInSize << 4);
            bytesInBoth += (byte)(0x0F & this.BytesInAddress);
            ret.Add(bytesInBoth);
            BitConverterEx.AddBytesToListBigEndian(ret, this.Address, this.BytesInAddress);
            BitConverterEx.AddBytesToListBigEndian(ret, this.Size, this.BytesInSize);
            return ret.ToArray();
        }
    };
}
