/*
 * Power mode information response whose payload starts with a single power mode byte. Received
 * payloads need at least that byte.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    public class DiagnosticPowerModeInformationResponse : DoipMessageBase
    {
        private const uint ThisPayloadMinLength = 1;

        public DiagnosticPowerModeInformationResponse(byte[] data) :
            base(data, PayloadType.DiagnosticPowerModeInformationResponse, ThisPayloadMinLength)
        {
        }

        public DiagnosticPowerModeInformationResponse(DiagnosticPowerMode powerMode) :
            base(PayloadType.DiagnosticPowerModeInformationResponse, CreatePayload(powerMode))
        {
        }

        public DiagnosticPowerMode DiagnosticPowerMode
        {
            get { return (DiagnosticPowerMode)PayloadToByte(0); }
        }

        /// <summary>
        /// A one-byte payload, so the built message is 9 bytes long including the 8-byte header.
        /// </summary>
        private static List<byte> CreatePayload(DiagnosticPowerMode powerMode)
        {
            return new List<byte> { (byte)powerMode };
        }
    }
}
