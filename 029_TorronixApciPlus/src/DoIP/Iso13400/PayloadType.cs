/*
 * Maps each DoIP payload kind to its numeric payload type code. The kinds are grouped by function,
 * from header negative acknowledgement through authentication.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400
{
    public enum PayloadType
    {
        GenericDoipHeaderNegativeAck = 0x0000,

        VehicleIdentificationRequest = 0x0001,
        VehicleIdentificationRequestEid = 0x0002,
        VehicleIdentificationRequestVin = 0x0003,
        VehicleIdentificationResponse = 0x0004,

        RoutingActivationRequest = 0x0005,
        RoutingActivationResponse = 0x0006,

        /// <summary>
        /// Most request and response pairs take consecutive codes, for example AliveCheckRequest
        /// 0x0007 and AliveCheckResponse 0x0008.
        /// </summary>
        AliveCheckRequest = 0x0007,
        AliveCheckResponse = 0x0008,

        DoIPEntityStatusRequest = 0x4001,
        DoIPEntityStatusResponse = 0x4002,

        DiagnosticPowerModeInformationRequest = 0x4003,
        DiagnosticPowerModeInformationResponse = 0x4004,

        DiagnosticMessage = 0x8001,
        DiagnosticMessagePositiveAck = 0x8002,
        DiagnosticMessageNegativeAck = 0x8003,

        AuthenticationRequest = 0xf001,
        AuthenticationResponse = 0xf002,
    }
}
