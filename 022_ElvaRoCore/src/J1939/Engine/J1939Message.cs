/*
 * Parses a raw received frame buffer into a timestamp, PGN, source address and payload, and
 * reports ACK or NACK for acknowledgement frames. The echo flag shifts every field one byte to the
 * right. Equality compares PGN, source address and payload bytes and ignores the timestamp.
 * GetHashCode throws, so instances cannot be used as dictionary or set keys.
 */
using System;
using System.Linq;

namespace ElvaRo.Core.J1939.Engine
{
    class J1939Message : IEquatable<J1939Message>, IJ1939Message
    {
        /// <summary>
        /// Payload offset in a frame without echo; it is also the minimum length below which
        /// parsing is skipped.
        /// </summary>
        private const int RESPONSE_DATA_POSITION_PC8 = 10;

        /// <summary>
        /// Time is in milliseconds
        /// </summary>
        public int TimeStamp { get; private set; }

        public byte SourceAddress { get; private set; }

        /// <summary>
        /// Stays -1 when parsing is skipped, which marks a frame that was not parsed.
        /// </summary>
        public int Pgn { get; private set; } = -1;

        public IJ1939MessageData Response { get; private set; }

        public J1939Acknowledge AcknowledgeStatus
        {
            get
            {
                if (Pgn == J1939Definitions.PgnAck)
                {
                    // The first payload byte is the control byte: 0 maps to ACK and 1 maps to
                    // NACK; any other value falls through to NA.
                    if (Response.Data[0] == 0)
                    {
                        return J1939Acknowledge.ACK;
                    }
                    if (Response.Data[0] == 1)
                    {
                        return J1939Acknowledge.NACK;
                    }
                }
                return J1939Acknowledge.NA;
            }
        }

        public J1939Message(byte[] message, int length, bool echo)
        {
            ParseMessage(message, length, echo);
        }

        private void ParseMessage(byte[] message, int length, bool echo)
        {
            byte[] aux = new byte[4];
            var startTime = 0;
            var startPgn = 4;
            var startSa = 8;
            var responseData = RESPONSE_DATA_POSITION_PC8;

            // With echo set, one extra leading byte precedes the frame, so the timestamp starts at
            // 1, the PGN at 5, the source address at 9 and the payload at 11.
            if (echo)
            {
                startTime++;
                startPgn++;
                startSa++;
                responseData++;
            }

            // Null or short input leaves every property at its default, including a null Response.
            if (message == null || length < RESPONSE_DATA_POSITION_PC8)
            {
                return;
            }

            Array.Copy(message, startTime, aux, 0, 4);
            // The timestamp is stored big-endian; reversing the four bytes lets BitConverter read
            // it on a little-endian machine, e.g. 00 00 01 F4 becomes 500.
            Array.Reverse(aux);
            TimeStamp = BitConverter.ToInt32(aux, 0);

            aux = new byte[4];
            // Only three PGN bytes are copied into a zeroed four-byte buffer, so the top byte is 0
            // and the lowest byte comes first on a little-endian machine; e.g. EC FE 00 gives
            // 0xFEEC.
            Array.Copy(message, startPgn, aux, 0, 3);
            Pgn = BitConverter.ToInt32(aux, 0);

            SourceAddress = message[startSa];

            // The payload runs from its offset up to length, so length is taken as the count of
            // valid bytes in message.
            byte[] data = new byte[length - responseData];
            Array.Copy(message, responseData, data, 0, length - responseData);

            Response = new J1939MessageData(data, Pgn);
        }

        public bool Equals(J1939Message other)
        {
            // Comparing lengths first rejects mismatched payloads before the byte-by-byte
            // comparison.
            if (other == null || other.Pgn != Pgn || 
                other.SourceAddress != SourceAddress || 
                other.Response.Data.Length != Response.Data.Length)
            {
                return false;
            }

            // Compare data n-bytes
            return other.Response.Data.SequenceEqual(Response.Data);
        }

        public bool Equals(IJ1939Message other)
        {
            if (other == null)
            {
                return false;
            }

            if (!(other is J1939Message sMessage))
            {
                return false;
            }

            return Equals(sMessage);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            J1939Message message = other as J1939Message;
            if (message == null)
            {
                return false;
            }
            return Equals(message);
        }

        public override int GetHashCode()
        {
            throw new NotSupportedException();
        }
    }
}
