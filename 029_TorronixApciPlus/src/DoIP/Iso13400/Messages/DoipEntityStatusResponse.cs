/*
 * Entity status response laid out as a node type, maximum socket count and open socket count (one
 * byte each), optionally followed by a 4-byte maximum data size. Received payloads need only the 3
 * fixed bytes. The two building constructors produce 3-byte or 7-byte payloads.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    public class DoipEntityStatusResponse : DoipMessageBase
    {
        private const uint ThisPayloadMinLength = 3;

        public DoipEntityStatusResponse(byte[] data) :
            base(data, PayloadType.DoIPEntityStatusResponse, ThisPayloadMinLength)
        {
        }

        public DoipEntityStatusResponse(NodeType nodeType, byte maxConcurrentTcpSockets, byte currentlyOpenTcpSockets) :
            base(PayloadType.DoIPEntityStatusResponse, CreatePayload(nodeType, maxConcurrentTcpSockets, currentlyOpenTcpSockets))
        {
        }

        public DoipEntityStatusResponse(NodeType nodeType, byte maxConcurrentTcpSockets, byte currentlyOpenTcpSockets, uint maxDataSize) :
            base(PayloadType.DoIPEntityStatusResponse, CreatePayload(nodeType, maxConcurrentTcpSockets, currentlyOpenTcpSockets, maxDataSize))
        {
        }

        public NodeType NodeType
        {
            get { return (NodeType)PayloadToByte(0); }
        }

        public byte MaxConcurrentTcpSockets
        {
            get { return PayloadToByte(1); }
        }

        public byte CurrentlyOpenTcpSockets
        {
            get { return PayloadToByte(2); }
        }

        /// <summary>
        /// Null unless the payload reaches 7 bytes. A 3-byte payload gives null, while a 7-byte
        /// payload returns the big-endian value at offsets 3 to 6.
        /// </summary>
        public uint? MaxDataSize
        {
            get
            {
                if (PayloadLength >= 7)
                {
                    return PayloadToUint32(3);
                }

                return null;
            }
        }

        /// <summary>
        /// Reuses the 3-byte layout and appends the size most significant byte first, so
        /// MaxDataSize reads it back from offset 3.
        /// </summary>
        private static List<byte> CreatePayload(NodeType nodeType, byte maxConcurrentTcpSockets, byte currentlyOpenTcpSockets, uint maxDataSize)
        {
            List<byte> payload = CreatePayload(nodeType, maxConcurrentTcpSockets, currentlyOpenTcpSockets);
            payload.AddRange(ToBytes(maxDataSize));
            return payload;
        }

        private static List<byte> CreatePayload(NodeType nodeType, byte maxConcurrentTcpSockets, byte currentlyOpenTcpSockets)
        {
            return new List<byte>() { (byte)nodeType, maxConcurrentTcpSockets, currentlyOpenTcpSockets };
        }
    }
}
