/*
 * Models a routing activation response. The payload holds the tester address in bytes 0–1, the
 * DoIP entity address in 2–3, the response code in byte 4, four ISO-reserved bytes in 5–8 and,
 * optionally, four OEM bytes in 9–12. The build constructors reach the private List constructor
 * through CreatePayload overloads that each add one field on top of the shorter one. Reading
 * properties take fixed offsets into the payload.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;


namespace Torronix.ApciPlus.DoIP.Iso13400.Messages;

/// <summary>
/// Doip routing activation response message.
/// </summary>
public class RoutingActivationResponse : DoipMessageBase
{
    /// <summary>
    /// 2 + 2 + 1 + 4 = 9 bytes, with the OEM field optional.
    /// </summary>
    private const uint ThisPayloadMinLength = 9;

    private static readonly BothLogs Log = new(new DoubleLog(typeof(RoutingActivationResponse)));

    public RoutingActivationResponse(byte[] data)
        : base(data, PayloadType.RoutingActivationResponse, ThisPayloadMinLength)
    {

    }

    /// <summary>
    /// The single constructor that every public build constructor uses.
    /// </summary>
    RoutingActivationResponse(List<byte> payload)
        : base(PayloadType.RoutingActivationResponse, payload)
    {

    }

    public RoutingActivationResponse(ushort logicalAddressTester,
        ushort logicalAddressDoipEntity, RoutingActivationResponseCode responseCode)
        : this(CreatePayload(logicalAddressTester, logicalAddressDoipEntity, responseCode))
    {

    }

    public RoutingActivationResponse(ushort logicalAddressTester,
        ushort logicalAddressDoipEntity, RoutingActivationResponseCode responseCode,
        byte[] reservedIso13400)
        : this(CreatePayload(logicalAddressTester, logicalAddressDoipEntity, responseCode, reservedIso13400))
    {

    }

    public RoutingActivationResponse(ushort logicalAddressTester,
        ushort logicalAddressDoipEntity, RoutingActivationResponseCode responseCode,
        byte[] reservedIso13400, byte[] reservedOem)
        : this(CreatePayload(logicalAddressTester, logicalAddressDoipEntity, responseCode, reservedIso13400, reservedOem))

    {

    }

    public ushort LogicalAddressTester { get { return PayloadToUint16(0); } }

    public ushort LogicalAddressDoipEntity { get { return PayloadToUint16(2); } }

    public RoutingActivationResponseCode ResponseCode { get { return (RoutingActivationResponseCode)PayloadToByte(4); } }

    /// <summary>
    /// Reads bytes 5–8, right after the response code.
    /// </summary>
    public byte[] ReservedIso13400 { get { return PayloadToByteArray(5, 4); } }

    public byte[] ReservedOem
    {
        get
        {
            // Needs 5 + 4 + 4 = 13 bytes; a 9-byte payload returns null.
            if (PayloadLength >= 5 + 4 + 4)
            {
                return PayloadToByteArray(5 + 4, 4);
            }
            return null;
        }
    }

    private static List<byte> CreatePayload(ushort logicalAddressTester,
     ushort logicalAddressDoipEntity, RoutingActivationResponseCode responseCode,
     byte[] reservedIso13400, byte[] reservedOem)
    {
        // Null is allowed, and then the payload stays at 9 bytes with no OEM field.
        Check.Require(Log, reservedOem == null || reservedOem.Length == 4, nameof(reservedOem), "ReservedOem must be null or 4 bytes.");

        var payload = CreatePayload(logicalAddressTester, logicalAddressDoipEntity, responseCode, reservedIso13400);

        if (reservedOem != null)
        {
            payload.AddRange(reservedOem);
        }

        return payload;
    }

    private static List<byte> CreatePayload(ushort logicalAddressTester,
        ushort logicalAddressDoipEntity, RoutingActivationResponseCode responseCode,
        byte[] reservedIso13400)
    {
        // Fixing this block at 4 bytes keeps the OEM block at offset 9.
        Check.Require(Log, reservedIso13400.Length == 4, nameof(reservedIso13400), "ReservedIso13400 must be 4 bytes.");

        var payload = new List<byte>();

        // The two addresses go first, in the order tester then entity, to match the offsets read
        // by the properties.
        payload.AddRange(ToBytes(logicalAddressTester));
        payload.AddRange(ToBytes(logicalAddressDoipEntity));
        payload.Add((byte)responseCode);
        payload.AddRange(reservedIso13400);

        return payload;
    }

    private static List<byte> CreatePayload(ushort logicalAddressTester,
        ushort logicalAddressDoipEntity, RoutingActivationResponseCode responseCode)
    {
        // Zero-fills the ISO-reserved field.
        return CreatePayload(logicalAddressTester, logicalAddressDoipEntity, responseCode, new byte[4]);
    }

}
