/*
 * Base for received RP1210 messages: it holds the timestamp, echo and validity flags and an error
 * text, and decodes CAN identifiers from the raw bytes. Subclasses pass a timestamp weight to the
 * constructor and call GetIdentifier while parsing. When a decode fails, its reason is left in
 * ErrorMessage.
 */
using System;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Handlers.Common.RP1210
{
    internal abstract class Rp1210RxMsg
    {
        protected Rp1210RxMsg(int timestampweight)
        {
            this.timestampweight = timestampweight;
        }

        public uint TimeStamp
        {
            get => this.timeStamp;
            // With weight 1000 the value is stored as is; otherwise it is scaled by weight/1000
            // and truncated. Example: weight 1 turns 5500 into 5.
            set
            {
                if (this.timestampweight != 1000)
                {
                    this.timeStamp = (uint)(value * (double)this.timestampweight / 1000);
                }
                else
                {
                    this.timeStamp = value;
                }
            }
        }

        public bool IsEcho => this.isEcho;

        public bool IsValid => this.isValid;

        public string ErrorMessage => this.errorMessage;

        /// <summary>
        /// Reads big-endian from index, staying within size and the array end. 29-bit example:
        /// bytes 18 FE F1 00 give BaseIdentifier 0x63F (5 bits of the first byte and the top 6 of
        /// the second) and IdentifierExtension 0x2F100 (the low 2 bits of the second byte, then the
        /// next two bytes), together 0x18FEF100. 11-bit example: 07 FF gives 0x7FF. index is a
        /// copy, so the caller does not see it advance.
        /// </summary>
        protected bool GetIdentifier(byte messageType, byte[] data, short size, int index, out Identifier identifier)
        {
            Check.NotNull.Require(log, data, "data");

            identifier = new Identifier();

            var maxIndex = Math.Min(data.Length, size);

            // Message types outside 0 to 4 throw here, before any length check.
            if (Is29Bit(messageType))
            {
                if (maxIndex - index < 4)
                {
                    this.errorMessage = MessageTooShort(size);
                    identifier = default;
                    return false;
                }

                identifier.ExtensionFlag = 1;
                identifier.BaseIdentifier = (ushort)((data[index++] & 0x1F) << 6);
                identifier.BaseIdentifier |= (ushort)((data[index] & 0xFC) >> 2);
                identifier.IdentifierExtension = (uint)(data[index++] & 3) << 16;
                identifier.IdentifierExtension |= ((uint)data[index++]) << 8;
                identifier.IdentifierExtension |= data[index++];                
            }
            else
            {
                if (maxIndex - index < 2)
                {
                    this.errorMessage = MessageTooShort(size);
                    identifier = default;
                    return false;
                }

                identifier.ExtensionFlag = 0;
                identifier.BaseIdentifier = (ushort)((data[index++] & 7) << 8);
                identifier.BaseIdentifier |= data[index++];
            }
            return true;
        }

        /// <summary>
        ///     Get whether the message type uses 11-bit (types 0 and 2)
        ///     or 29-bit (types 1, 3 and 4) identifiers.
        /// </summary>
        private static bool Is29Bit(byte messageType)
        {
            switch (messageType)
            {
                case 1:
                case 3:
                case 4:
                    return true;
                case 0:
                case 2:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reports the size argument, not the bytes left after index.
        /// </summary>
        protected static string MessageTooShort(short size)
        {
            return string.Format("Message length too short ({0} bytes).", size);
        }

        private uint timeStamp;
        protected bool isEcho;
        protected bool isValid;
        protected string errorMessage;
        protected readonly int timestampweight;
        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Rp1210RxMsg)));
    }
}
