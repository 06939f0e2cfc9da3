/*
 * Positive acknowledgement of a diagnostic message. After the two addresses, payload byte 4 holds
 * the code, and optional message bytes follow it. Received payloads need at least 5 bytes.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal class DiagnosticMessagePositiveAck : DiagnosticMessageBase
    {
        private const uint ThisPayloadMinLength = 5;

        public DiagnosticMessagePositiveAck(byte[] data) :
            base(data, PayloadType.DiagnosticMessagePositiveAck, ThisPayloadMinLength)
        {
        }


        public DiagnosticMessagePositiveAck(ushort sourceAddress, ushort targetAddress, DoIp_Result ackCode, byte[] message=null) :
            base(PayloadType.DiagnosticMessagePositiveAck, sourceAddress, targetAddress, AssembleDataBytes(ackCode, message))
        {
        }

        public DoIp_Result AckCode
        {
            get { return (DoIp_Result)PayloadToByte(4); }
        }
    }
}
