/*
 * Alive check response carrying a 2-byte source address. Received bytes must have this payload
 * type and at least 2 payload bytes.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal class AliveCheckResponse : DoipMessageBase
    {
        private const uint ThisPayloadMinLength = 2;

        public AliveCheckResponse(byte[] data) :
            base(data, PayloadType.AliveCheckResponse, ThisPayloadMinLength)
        {
        }

        public AliveCheckResponse(ushort sourceAddress) :
            base(PayloadType.AliveCheckResponse, CreatePayload(sourceAddress))
        {
        }

        public ushort SourceAddress
        {
            get { return this.PayloadToUint16(0); }
        }

        /// <summary>
        /// Writes the address most significant byte first, so SourceAddress reads it back unchanged
        /// from payload offset 0.
        /// </summary>
        private static List<byte> CreatePayload(ushort sourceAddress)
        {
            List<byte> payload = new List<byte>();
            payload.AddRange(ToBytes(sourceAddress));
            return payload;
        }
    }
}
