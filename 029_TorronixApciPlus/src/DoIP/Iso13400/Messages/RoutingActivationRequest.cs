/*
 * Models a routing activation request. The payload holds the source address in bytes 0–1, the
 * activation type in byte 2, four ISO-reserved bytes in 3–6 and, optionally, four OEM bytes in
 * 7–10. The public build constructors go through the CreatePayload overloads and the private List
 * constructor; the shortest overload zero-fills the ISO-reserved bytes.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;


namespace Torronix.ApciPlus.DoIP.Iso13400.Messages;

/// <summary>
/// Doip routing activation request message.
/// </summary>
public class RoutingActivationRequest : DoipMessageBase
{
    /// <summary>
    /// 2 + 1 + 4 = 7 bytes, so the OEM field is optional.
    /// </summary>
    private const uint ThisPayloadMinLength = 7;

    private static readonly BothLogs Log = new(new DoubleLog(typeof(RoutingActivationRequest)));

    public RoutingActivationRequest(byte[] data)
        : base(data, PayloadType.RoutingActivationRequest, ThisPayloadMinLength)
    {

    }

    /// <summary>
    /// The single constructor that every public build constructor uses.
    /// </summary>
    RoutingActivationRequest(List<byte> payload)
        : base(PayloadType.RoutingActivationRequest, payload)
    {

    }

    public RoutingActivationRequest(ushort sourceAddress, RoutingActivationType activationType)
        : this(CreatePayload(sourceAddress, activationType))
    {

    }

    public RoutingActivationRequest(ushort sourceAddress, RoutingActivationType activationType,
        byte[] reservedIso13400)
        : this(CreatePayload(sourceAddress, activationType, reservedIso13400))
    {

    }

    public RoutingActivationRequest(ushort sourceAddress, RoutingActivationType activationType,
        byte[] reservedIso13400, byte[] reservedOem)
        : this(CreatePayload(sourceAddress, activationType, reservedIso13400, reservedOem))

    {

    }

    public ushort SourceAddress { get { return PayloadToUint16(0); } }

    public RoutingActivationType ActivationType
    {
        get
        {
            return (RoutingActivationType)PayloadToByte(2);
        }
    }

    public byte[] ReservedIso13400 { get { return PayloadToByteArray(3, 4); } }

    public byte[] ReservedOem
    {
        get
        {
            // Needs 3 + 4 + 4 = 11 bytes; a 7-byte payload returns null.
            if (PayloadLength >= 3 + 4 + 4)
            {
                return PayloadToByteArray(3 + 4, 4);
            }
            return null;
        }
    }

    private static List<byte> CreatePayload(ushort sourceAddress, RoutingActivationType activationType,
        byte[] reservedIso13400, byte[] reservedOem)
    {
        // The OEM block is appended only after the ISO-reserved block is built, which keeps it at
        // offset 7.
        Check.Require(Log, reservedOem.Length == 4, nameof(reservedOem), "ReservedOem must be 4 bytes.");

        var payload = CreatePayload(sourceAddress, activationType, reservedIso13400);

        payload.AddRange(reservedOem);

        return payload;
    }

    private static List<byte> CreatePayload(ushort sourceAddress, RoutingActivationType activationType,
        byte[] reservedIso13400)
    {
        // Enforces 4 bytes so that ReservedOem always starts at offset 7.
        Check.Require(Log, reservedIso13400.Length == 4, nameof(reservedIso13400), "ReservedIso13400 must be 4 bytes.");

        var payload = new List<byte>();

        payload.AddRange(ToBytes(sourceAddress));
        payload.Add((byte)activationType);
        payload.AddRange(reservedIso13400);

        return payload;
    }

    private static List<byte> CreatePayload(ushort sourceAddress, RoutingActivationType activationType)
    {
        // Supplies four zero bytes for the ISO-reserved field.
        return CreatePayload(sourceAddress, activationType, new byte[4]);
    }

}
