/*
 * Power mode information request with an empty payload. It is either checked from received bytes
 * or built as a bare 8-byte header.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal class DiagnosticPowerModeInformationRequest : DoipMessageBase
    {
        private const uint ThisPayloadMinLength = 0;

        public DiagnosticPowerModeInformationRequest(byte[] data) :
            base(data, PayloadType.DiagnosticPowerModeInformationRequest, ThisPayloadMinLength)
        {
        }

        public DiagnosticPowerModeInformationRequest() :
            base(PayloadType.DiagnosticPowerModeInformationRequest)
        {
        }
    }
}
