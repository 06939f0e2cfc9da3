/*
 * Shared base for diagnostic messages whose payload starts with a 2-byte source address and a
 * 2-byte target address. The building constructor writes both most significant byte first, ahead
 * of the caller's extra bytes. Subclasses read their own fields from payload offset 4 onward.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal abstract class DiagnosticMessageBase : DoipMessageBase
    {
        protected DiagnosticMessageBase(byte[] data, PayloadType expectedType, uint expectedMinLength) :
            base(data, expectedType, expectedMinLength)
        {
        }

        protected DiagnosticMessageBase(PayloadType payloadType, ushort sourceAddress, ushort targetAddress, IEnumerable<byte> additionalPayload) :
            base(payloadType, CreatePayload(sourceAddress, targetAddress, additionalPayload))
        {
        }

        public ushort SourceAddress
        {
            get { return PayloadToUint16(0); }
        }

        public ushort TargetAddress
        {
            get { return PayloadToUint16(2); }
        }

        /// <summary>
        /// For example, source 0x0E80 and target 0x1001 give 0x0E 0x80 0x10 0x01, followed by the
        /// additional bytes.
        /// </summary>
        private static List<byte> CreatePayload(ushort sourceAddress, ushort targetAddress, IEnumerable<byte> additionalPayload)
        {
            List<byte> payload = new List<byte>();
            payload.AddRange(ToBytes(sourceAddress));
            payload.AddRange(ToBytes(targetAddress));
            payload.AddRange(additionalPayload);
            return payload;
        }
    }
}
