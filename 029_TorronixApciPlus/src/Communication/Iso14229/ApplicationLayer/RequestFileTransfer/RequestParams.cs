/*
 * Builds a RequestFileTransfer request in this order: SI, mode, a two-byte big-endian path length,
 * the path bytes, the data format, a size-width byte, and then the uncompressed and compressed
 * sizes, each written in FileSizeParameterLength bytes.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestFileTransfer
{
    public class RequestParams : BaseRequestParams
    {
        public byte ModeOfOperation { get; set; }

        public byte[] FilePathAndName { get; set; }
        public byte DataFormatIdentifier { get; set; }
        public byte FileSizeParameterLength { get; set; }
        public ulong FileSizeUnCompressed { get; set; }
        public ulong FileSizeCompressed { get; set; }

        public override byte[] GetMessage(byte SI)
        {
            List<byte> message = new List<byte> { SI, this.ModeOfOperation };
            // Reading Length means a null FilePathAndName throws NullReferenceException. The
            // ushort cast wraps for paths longer than 65535 bytes.
            ushort filePathLength = (ushort)this.FilePathAndName.Length;
            // For example, a 300-byte path writes 0x01 then 0x2C.
            message.Add((byte)(filePathLength >> 8));
            message.Add((byte)(filePathLength & 0xFF));
            message.AddRange(this.FilePathAndName);
            message.Add(this.DataFormatIdentifier);
            message.Add(this.FileSizeParameterLength);
            BitConverterEx.AddBytesToListBigEndian(message, this.FileSizeUnCompressed, this.FileSizeParameterLength);
            BitConverterEx.AddBytesToListBigEndian(message, this.FileSizeCompressed, this.FileSizeParameterLength);
            return message.ToArray();
        }
    }
}
