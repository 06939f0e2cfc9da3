/*
 * Diagnostic message whose payload holds source and target addresses followed by user data.
 * Received payloads need at least 5 bytes.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal class DiagnosticMessage : DiagnosticMessageBase
    {
        private const uint ThisPayloadMinLength = 5;

        public DiagnosticMessage(byte[] data) :
            base(data, PayloadType.DiagnosticMessage, ThisPayloadMinLength)
        {
        }

        public DiagnosticMessage(ushort sourceAddress, ushort targetAddress, IEnumerable<byte> userData) :
            base(PayloadType.DiagnosticMessage, sourceAddress, targetAddress, userData)
        {
        }

        public byte[] UserData
        {
            // User data is the payload minus the two 2-byte addresses. A 7-byte payload yields 3
            // bytes.
            get { return PayloadToByteArray(4, (int)PayloadLength - 2 - 2); }
        }
    }
}
