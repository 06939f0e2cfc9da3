/*
 * Negative acknowledgement of a diagnostic message. After the two addresses, payload byte 4 holds
 * the code, and optional message bytes follow it. Received payloads need at least 5 bytes.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal class DiagnosticMessageNegativeAck : DiagnosticMessageBase
    {
        private const uint ThisPayloadMinLength = 5;

        public DiagnosticMessageNegativeAck(byte[] data) :
            base(data, PayloadType.DiagnosticMessageNegativeAck, ThisPayloadMinLength)
        {
        }

        public DiagnosticMessageNegativeAck(ushort sourceAddress, ushort targetAddress, DoIp_Result nackCode, byte[] message=null) :
            base(PayloadType.DiagnosticMessageNegativeAck, sourceAddress, targetAddress, AssembleDataBytes(nackCode, message))
        {
        }

        public DoIp_Result NackCode
        {
            get { return (DoIp_Result)PayloadToByte(4); }
        }
    }
}
