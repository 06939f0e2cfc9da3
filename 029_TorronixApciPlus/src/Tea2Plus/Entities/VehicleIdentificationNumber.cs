/*
 * Reads a 17-byte vehicle identification number out of a received message buffer, keeping the
 * buffer itself plus the start offset and the count of bytes that belong to it. Past the basic
 * argument checks, a truncated buffer or control bytes are stored in Exception instead of thrown,
 * so the caller still gets an object. ToString decodes the bytes as ISO Latin-1 and trims
 * surrounding whitespace.
 */
using System;
using System.Linq;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class VehicleIdentificationNumber
    {
        private readonly byte[] messageData;
        private readonly int start;
        private readonly int actualLength;

        private const int Length = 17;

        internal VehicleIdentificationNumber(byte[] messageData, ref int index)
        {
            if (messageData == null || messageData.Length == 0)
            {
                throw new ArgumentException("Can't create VehicleIdentificationNumber without data.", nameof(messageData));
            }

            if (index >= messageData.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            this.messageData = messageData;
            this.start = index;

            // Short data is tolerated: with a 20-byte buffer and index 10, 10 + 17 exceeds 20, so
            // actualLength becomes 10 and index jumps to 20, ending the caller's parsing.
            if (index + Length > messageData.Length)
            {
                this.Exception = new ArgumentException("Data is too short to be interpreted as a VehicleIdentificationNumber.", nameof(messageData));
                this.actualLength = messageData.Length - index;
                index = messageData.Length; // move index to end of array.
                return;
            }

            index = index + Length;
            this.actualLength= Length;
            if (!ValidateAllCharsLatin1())
            {
                Exception =
                    new ArgumentException("Vehicle identification number contains non Latin-1 characters.");
            }
        }

        /// <summary>
        /// Takes everything from start to the end of the buffer as the number, with no index to
        /// advance.
        /// </summary>
        internal VehicleIdentificationNumber(byte[] messageData, int start)
        {
            if (messageData == null || messageData.Length == 0)
            {
                throw new ArgumentException("Can't create VehicleIdentificationNumber without data.", nameof(messageData));
            }

            this.messageData = messageData;
            this.start = start;
            this.actualLength = messageData.Length - start;
            if (!ValidateAllCharsLatin1())
            {
                Exception =
                    new ArgumentException("Vehicle identification number contains non Latin-1 characters.");
            }
        }

        private bool ValidateAllCharsLatin1()
        {
            foreach (var c in MessageData)
            {
               // Rejects bytes 0–31 and 127–159, the control ranges of Latin-1; all others pass.
               if (c < 32 && c >= 0 || c>= 127 && c< 160)
               {
                   return false;
               }
            }

            return true;
        }

        public byte[] MessageData
        {
            get
            {
                // Builds a new array on each call, so changes to it never reach the stored buffer.
                return this.messageData.Skip(start).Take(actualLength).ToArray();
            }
        }

        public Exception Exception { get; private set; }

        public override string ToString()
        {
            return VehicleAndEcuIdentification.IsoLatin1.GetString(this.messageData, this.start, actualLength).Trim();
        }
    }
}
