/*
 * Models a vehicle identification request with an empty payload; because the minimum length is 0,
 * the parsing constructor accepts any payload length.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages;

internal class VehicleIdentificationRequest : DoipMessageBase
{
    private const uint ThisPayloadMinLength = 0;


    public VehicleIdentificationRequest(byte[] data)
        : base(data, PayloadType.VehicleIdentificationRequest, ThisPayloadMinLength)
    {

    }

    public VehicleIdentificationRequest()
        : base(PayloadType.VehicleIdentificationRequest)
    {

    }
}
