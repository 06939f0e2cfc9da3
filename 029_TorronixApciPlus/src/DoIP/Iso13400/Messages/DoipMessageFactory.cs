/*
 * Turns a raw byte range into a typed DoIP message. It first tests completeness without building
 * anything. It then wraps exactly length bytes in a GenericMessage to read the header, and passes
 * those bytes to the class for that payload type. That class's constructor checks the type and
 * minimum payload length and trims trailing bytes. A null result means the range holds no complete
 * message or its type has no case here.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal static class DoipMessageFactory
    {
        public static DoipMessageBase CreateMessage(byte[] bytes, uint startIndex, uint length)
        {
            // Incomplete ranges return null before any header assertion runs.
            if (!DoipMessageBase.IsCompleteMessage(bytes, startIndex, length))
            {
                return null;
            }

            // The wrapper copies length bytes starting at startIndex. If the range holds more than
            // one message, the typed constructor below trims to the first, and the result's Length
            // gives the bytes it used.
            GenericMessage genericMessage = new GenericMessage(bytes, startIndex, length);

            // The payload type comes from bytes 2 to 3 of the sliced data. Each case hands the
            // full sliced array, header included, to the matching constructor.
            switch (genericMessage.PayloadType)
            {
                case PayloadType.GenericDoipHeaderNegativeAck:
                    return new GenericDoipHeaderNegativeAck(genericMessage.Bytes);

                case PayloadType.VehicleIdentificationRequest:
                    return new VehicleIdentificationRequest(genericMessage.Bytes);

                case PayloadType.VehicleIdentificationRequestEid:
                    return new VehicleIdentificationRequestWithEid(genericMessage.Bytes);

                case PayloadType.VehicleIdentificationRequestVin:
                    return new VehicleIdentificationRequestWithVin(genericMessage.Bytes);

                case PayloadType.VehicleIdentificationResponse:
                    return new VehicleIdentificationResponse(genericMessage.Bytes);

                case PayloadType.RoutingActivationRequest:
                    return new RoutingActivationRequest(genericMessage.Bytes);

                case PayloadType.RoutingActivationResponse:
                    return new RoutingActivationResponse(genericMessage.Bytes);

                case PayloadType.AliveCheckRequest:
                    return new AliveCheckRequest(genericMessage.Bytes);

                case PayloadType.AliveCheckResponse:
                    return new AliveCheckResponse(genericMessage.Bytes);

                case PayloadType.DoIPEntityStatusRequest:
                    return new DoipEntityStatusRequest(genericMessage.Bytes);

                case PayloadType.DoIPEntityStatusResponse:
                    return new DoipEntityStatusResponse(genericMessage.Bytes);

                case PayloadType.DiagnosticPowerModeInformationRequest:
                    return new DiagnosticPowerModeInformationRequest(genericMessage.Bytes);

                case PayloadType.DiagnosticPowerModeInformationResponse:
                    return new DiagnosticPowerModeInformationResponse(genericMessage.Bytes);

                case PayloadType.DiagnosticMessage:
                    return new DiagnosticMessage(genericMessage.Bytes);

                case PayloadType.DiagnosticMessagePositiveAck:
                    return new DiagnosticMessagePositiveAck(genericMessage.Bytes);

                case PayloadType.DiagnosticMessageNegativeAck:
                    return new DiagnosticMessageNegativeAck(genericMessage.Bytes);

                case PayloadType.AuthenticationRequest:
                    return new AuthenticationRequest(genericMessage.Bytes);

                case PayloadType.AuthenticationResponse:
                    return new AuthenticationResponse(genericMessage.Bytes);

                // Unrecognized payload types also yield null, the same result as an incomplete
                // range.
                default:
                    return null;
            }
        }
    }
}
