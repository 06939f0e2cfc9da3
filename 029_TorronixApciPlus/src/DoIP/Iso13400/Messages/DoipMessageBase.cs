/*
 * Holds the bytes of one DoIP message and builds or reads its generic header. Byte 0 is the
 * version and byte 1 its bitwise inverse. Bytes 2 to 3 hold the payload type and bytes 4 to 7 the
 * payload length, both big-endian, and the payload starts at byte 8. Every constructor chain ends
 * in the private byte-array constructor, which asserts that the header fits the data. Subclasses
 * either build bytes from a payload list or check received bytes against their expected type and
 * minimum length. The payload accessors count offsets from the start of the payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    public abstract class DoipMessageBase
    {
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(DoipMessageBase)));

        /// <summary>
        /// Fixed header size. Payload offsets are added to it, so payload offset 4 is message byte
        /// 12.
        /// </summary>
        public const int PayloadIndex = 8;

        public static byte DefaultVersion
        {
            get { return 0xff; }
        }

        public static byte CurrentVersion
        {
            get { return 0x02; }
        }

        /// <summary>
        /// Constructor for own (tester) messages.
        /// </summary>
        protected DoipMessageBase(PayloadType payloadType) : this(payloadType, new List<byte>())
        {
        }

        /// <summary>
        /// Constructor for own (tester) messages.
        /// </summary>
        protected DoipMessageBase(PayloadType payloadType, List<byte> payload) :
            this(CreateMessageBytes(payloadType, payload))
        {
        }

        /// <summary>
        /// Constructor for remote messages that might contain messages not supported by the current doip version.
        /// Uses exact length, other data is ignored.
        /// </summary>
        protected DoipMessageBase(byte[] bytes, uint startIndex, uint length) :
            this(bytes.Skip((int)startIndex).Take((int)length).ToArray())
        {
        }

        /// <summary>
        /// Used by typed subclasses for received data. After the header check it asserts the
        /// payload type and minimum payload length, then trims the array to header plus declared
        /// payload. For example, 20 input bytes with a length field of 4 keep 12.
        /// </summary>
        protected DoipMessageBase(byte[] bytes, PayloadType expectedType, uint expectedMinLength) :
            this(bytes)
        {
            ValidatePayload(expectedType, expectedMinLength);
            uint actualLength = PayloadLength + PayloadIndex;
            Bytes = Bytes.Take((int)actualLength).ToArray();
        }

        /// <summary>
        /// All construction paths pass through here, so the header check runs for built and
        /// received messages alike.
        /// </summary>
        private DoipMessageBase(byte[] bytes)
        {
            Bytes = bytes;
            ValidateMessageHeader();
        }

        public byte[] Bytes { get; private set; }

        public uint Length { get { return (uint)Bytes.Length; } }

        public PayloadType PayloadType { get { return (PayloadType)MessageToUint16(2); } }

        /// <summary>
        /// Keeps the high nibble of the payload type's first byte. For type 0x8001, byte 2 is 0x80,
        /// giving 0x80.
        /// </summary>
        public byte PayloadCategory => (byte)(Bytes[2] & 0xF0);

        public uint PayloadLength { get { return MessageToUint32(4); } }

        /// <summary>
        /// Copies only the declared payload length, so any bytes after it are left out.
        /// </summary>
        public byte[] GetPayload()
        {
            byte[] actualBytes = new byte[PayloadLength];
            Array.Copy(Bytes, PayloadIndex, actualBytes, 0, PayloadLength);
            return actualBytes;
        }

        /// <summary>
        /// Offsets are relative to the payload. startIndex 4 with length 3 copies message bytes 12
        /// to 14.
        /// </summary>
        protected byte[] PayloadToByteArray(int startIndex, int length)
        {
            byte[] actualBytes = new byte[length];
            Array.Copy(Bytes, PayloadIndex + startIndex, actualBytes, 0, length);
            return actualBytes;
        }

        protected byte PayloadToByte(int startIndex)
        {
            return Bytes[PayloadIndex + startIndex];
        }

        protected ushort PayloadToUint16(int startIndex)
        {
            // Reads two bytes big-endian. Payload bytes 0x0E 0x80 at offset 0 give 0x0E80.
            return (ushort)BitConverterEx.ToUInt64BigEndian(Bytes, PayloadIndex + startIndex, 2);
        }

        protected uint PayloadToUint32(int startIndex)
        {
            return (uint)BitConverterEx.ToUInt64BigEndian(Bytes, PayloadIndex + startIndex, 4);
        }

        /// <summary>
        /// Both overloads write the value most significant byte first, matching the readers. For
        /// example, 0x0E80 becomes 0x0E, 0x80.
        /// </summary>
        protected static IEnumerable<byte> ToBytes(ushort value)
        {
            return BitConverterEx.GetBytesMSBFirst(value, 2).ToList();
        }

        protected static IEnumerable<byte> ToBytes(uint value)
        {
            return BitConverterEx.GetBytesMSBFirst(value, 4).ToList();
        }

        private ushort MessageToUint16(int startIndex)
        {
            return (ushort)BitConverterEx.ToUInt64BigEndian(Bytes, startIndex, 2);
        }

        private uint MessageToUint32(int startIndex)
        {
            return (uint)BitConverterEx.ToUInt64BigEndian(Bytes, startIndex, 4);
        }

        /// <summary>
        /// The field order here defines the offsets the readers use: version, inverse, type,
        /// length, payload.
        /// </summary>
        private static byte[] CreateMessageBytes(PayloadType payloadType, List<byte> payload)
        {
            List<byte> bytes = CreateGenericDoipHeader(GetDoipVersion(payloadType));
            AddPayloadType(bytes, payloadType);
            AddPayload(bytes, payload);
            return bytes.ToArray();
        }

        private static byte GetDoipVersion(PayloadType payloadType)
        {
            if (IsVehicleIdentificationRequest(payloadType))
            {
                // Must be set to 0xFF by definition in ISO 13400 standard
                return DefaultVersion;
            }
            else
            {
                return CurrentVersion;
            }
        }

        private static bool IsVehicleIdentificationRequest(PayloadType payloadType)
        {
            switch (payloadType)
            {
                case PayloadType.VehicleIdentificationRequest:
                case PayloadType.VehicleIdentificationRequestEid:
                case PayloadType.VehicleIdentificationRequestVin:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Asserts that the array is present, is at least 8 bytes long, and holds at least as many
        /// bytes after the header as the length field declares. Extra trailing bytes still pass.
        /// </summary>
        private void ValidateMessageHeader()
        {
            Check.NotNull.Assert(Log, Bytes, "Message is null.");
            Check.Assert(Log, Bytes.Length >= PayloadIndex, "Message is too short. Min length: {0}. Found length; {1}.", PayloadIndex, Bytes.Length);
            uint len = PayloadLength;
            Check.Assert(Log, len <= Bytes.Length - PayloadIndex,
                         "Message payload length field value {0} is greater than actual payload data length: {1}", len, Bytes.Length - PayloadIndex);
        }

        /// <summary>
        /// Tests a raw range before any object is built. It returns false for a null array, for
        /// fewer than 8 bytes, or when the declared payload does not fit in length. With length 12,
        /// a length field of 4 gives true and a field of 5 gives false. The sum is computed as
        /// long, because int plus uint widens, so a very large field cannot wrap.
        /// </summary>
        internal static bool IsCompleteMessage(byte[] array, uint startIndex, uint length)
        {
            if (array == null)
            {
                return false;
            }

            if (length < PayloadIndex)
            {
                return false;
            }

            var payloadLength = (uint)BitConverterEx.ToUInt64BigEndian(array, (int)startIndex + 4, 4);
            if ((PayloadIndex + payloadLength) > length)
            {
                return false;
            }

            return true;
        }

        private void ValidatePayload(PayloadType expectedType, uint expectedMinLength)
        {
            PayloadType messageType = PayloadType;
            Check.Assert(Log, messageType == expectedType, "Wrong Payload type in data. Expected type: {0}. Found type: {1}", expectedType, messageType);
            uint payloadLength = PayloadLength;
            Check.Assert(Log, payloadLength >= expectedMinLength, "Wrong Payload length in data. Expected minimum length: {0}. Found length: {1}", expectedMinLength, payloadLength);
        }

        private static List<byte> CreateGenericDoipHeader(byte doipVersion)
        {
            return new List<byte> { doipVersion, Inverse(doipVersion) };
        }

        /// <summary>
        /// Bitwise complement kept to one byte: 0x02 gives 0xFD, and 0xFF gives 0x00.
        /// </summary>
        private static byte Inverse(byte data)
        {
            return (byte)(~data & 0xFF);
        }

        /// <summary>
        /// Writes the payload count as the 4-byte length field, then the payload. An empty payload
        /// gives a length of zero and an 8-byte message.
        /// </summary>
        private static void AddPayload(List<byte> bytes, List<byte> payload)
        {
            bytes.AddRange(ToBytes((uint)payload.Count));
            bytes.AddRange(payload);
        }

        private static void AddPayloadType(List<byte> bytes, PayloadType payloadType)
        {
            bytes.AddRange(ToBytes((ushort)payloadType));
        }

        /// <summary>
        /// Builds an acknowledgement tail of the code byte followed by any message bytes. A null
        /// message leaves only the code byte.
        /// </summary>
        protected static List<byte> AssembleDataBytes(DoIp_Result ackCode, byte[] message)
        {
            List<byte> diagnosticMessage = new List<byte>()
            {
                (byte)ackCode,
            };
            if (message!=null)
            {
                diagnosticMessage.AddRange(message);
            }
            return diagnosticMessage;
        }



    }
}
