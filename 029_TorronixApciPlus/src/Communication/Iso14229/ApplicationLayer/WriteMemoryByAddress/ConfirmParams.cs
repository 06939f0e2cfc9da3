/*
 * Decodes a positive WriteMemoryByAddress response. Byte 1 is a format byte: its low nibble gives
 * the number of address bytes and its high nibble the number of size bytes, and the address and
 * then the size follow big-endian. For example, [0x7D, 0x24, 0x00, 0x10, 0x00, 0x00, 0x00, 0x80]
 * gives a 4-byte address 0x00100000 and a 2-byte size 0x80.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.WriteMemoryByAddress
{
    public class ConfirmParams : BaseConfirmParams
    {
        public byte BytesInAddress { get; set; }
        public byte BytesInSize { get; set; }
        public ulong Address { get; set; }
        public ulong Size { get; set; }

        public ConfirmParams(AI ai, byte[] messageData, int length)
            : base(ai, 0x7D, Result.Positive, null)
        {
            if (length < 2)
            {
                MessageTooShort(length, "addressAndLengthFormatIdentifier");
            }

            BytesInAddress = (byte)(messageData[1] & 0x0F);
            BytesInSize = (byte)((messageData[1] & 0xF0) >> 4);

            // Each length check comes before the read it guards, and each one counts the widths
            // decoded from the format byte.
            if (length < 2 + BytesInAddress)
            {
                MessageTooShort(length, "memoryAddress");
            }
            Address = BitConverterEx.ToUInt64BigEndian(messageData, 2, BytesInAddress);

            if (length < 2 + BytesInAddress + BytesInSize)
            {
                MessageTooShort(length, "memorySize");
            }

            Size = BitConverterEx.ToUInt64BigEndian(messageData, 2 + BytesInAddress, BytesInSize);
        }
    }
}
