/*
 * Decodes one raw RP1210 receive buffer into a CAN frame. The frame layout is a big-endian
 * four-byte timestamp, an echo byte only when echo is on, an indicator byte, a two- or four-byte
 * identifier, then the data bytes, whose count becomes the DLC. Each failure clears the valid flag
 * and returns early; only the length and DLC failures set an error message.
 */
namespace Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210
{
    using System;
    using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
    using Torronix.ApciPlus.Handlers.Common.RP1210;

    /// <summary>
    /// A datalink layer RxMessage.
    /// </summary>
    internal class RxMsg : Rp1210RxMsg
    {
        /// <summary>
        /// The receiveMaxSize
        /// </summary>
        public const short ReceiveMaxSize = 18;

        /// <summary>
        /// The receiveMinSize
        /// </summary>
        public const short ReceiveMinSize = 7;

        /// <summary>
        /// The identifier
        /// </summary>
        private Identifier identifier;
        public RxMsg(byte[] data, short size, bool isEchoOn, int timestampweight)
            : base(timestampweight)
        {
            // An empty read is invalid but leaves the error message unset.
            if (size == 0)
            {
                this.isValid = false;
                return;
            }

            // starting index of payload data
            byte i = 0;

            // Check if message size is correct
            if (size < (ReceiveMinSize + (isEchoOn ? 1 : 0)))
            {
                // Seven covers the timestamp, indicator and a two-byte identifier with no data;
                // echo adds one byte.
                this.errorMessage = string.Format("Unexpected message length: {0}. Expected: >= {1}.", size, ReceiveMinSize + (isEchoOn ? 1 : 0));
                this.isValid = false;
                return;
            }
            else
            {
                // The timestamp is read most significant byte first.
                this.TimeStamp = (UInt32)data[i++] << 24;
                this.TimeStamp |= (UInt32)data[i++] << 16;
                this.TimeStamp |= (UInt32)data[i++] << 8;
                this.TimeStamp |= data[i++];

                if (isEchoOn)
                {
                    this.isEcho = data[i++] != 0;
                }

                byte indicator = data[i++];

                if (!GetIdentifier(indicator, data, size, i, out this.identifier))
                {
                    this.isValid = false;
                    return;
                }

                // Skips the identifier bytes: two for a standard identifier, four for an extended
                // one.
                i += (byte)((this.identifier.ExtensionFlag == 0) ? 2 : 4);

                // Whatever follows the identifier is data; with echo off and a standard
                // identifier, size 9 gives i = 7 and a DLC of 2.
                this.Dlc = (byte)(size - i);

                // An extended frame shorter than its header makes size - i negative, which the
                // byte cast wraps (size 8 and i 9 give 255), so this check also catches it.
                if (this.Dlc > 8)
                {
                    this.errorMessage = string.Format("Unexpected DLC: {0}. Expected: [0,8].", this.Dlc);
                    this.isValid = false;
                    return;
                }

                this.Data = new Byte[this.Dlc];
                for (Int16 j = 0; j < this.Dlc; j++)
                {
                    this.Data[j] = data[i + j];
                }

                this.isValid = true;
            }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public Identifier Identifier
        {
            get
            {
                return this.identifier;
            }
        }

        /// <summary>
        /// Gets the DLC.
        /// </summary>
        public byte Dlc { get; private set; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        public byte[] Data { get; private set; }
    }
}
