/*
 * Wraps a 16-byte slice of a message: an 11-character chassis id followed by a 5-character brand.
 * The constructor validates the bounds, remembers the buffer and the start offset, and moves index
 * past the slice. The text properties decode from the kept buffer as ISO Latin-1 on every access.
 */
using System;
using System.Linq;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class ChassisIdentification
    {
        private const int ChassisIndex = 0;
        private const int ChassisLength = 11;
        private const int BrandIndex = ChassisIndex + ChassisLength;
        private const int BrandLength = 5;

        private readonly byte[] messageData;
        private readonly int start;

        internal ChassisIdentification(byte[] messageData, ref int index)
        {
            if (messageData == null || messageData.Length == 0)
            {
                throw new ArgumentException("Can't create ChassisIdentification without data.",
                    nameof(messageData));
            }

            if (index >= messageData.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            // Requires 16 bytes from index. For example, a 20-byte buffer with index 5 gives 5 +
            // 16 = 21 > 20 and throws.
            if (index + ChassisLength + BrandLength > messageData.Length)
            {
                throw new ArgumentException(
                    "Data is too short to be interpreted as a ChassisIdentification.",
                    nameof(messageData));
            }

            this.messageData = messageData;

            start = index;
            // Moves the caller's index past the slice so the next field can be parsed from there.
            index += ChassisLength + BrandLength;
        }

        public Exception Exception { get; private set; }

        public string ChassisId
            => VehicleAndEcuIdentification.IsoLatin1.GetString(messageData, start, ChassisLength);

        public string Brand
            => VehicleAndEcuIdentification.IsoLatin1.GetString(messageData, start + ChassisLength, BrandLength);

        /// <summary>
        /// Returns a new array holding just the 16 bytes of this slice.
        /// </summary>
        public byte[] MessageData => messageData.Skip(start).Take(ChassisLength + BrandLength).ToArray();
    }
}
