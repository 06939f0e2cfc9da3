// Part of the Vocom2Adapter stand-in (see Program.cs): DoIP (ISO 13400) behind the adapter. The adapter holds the
// UDP and TCP sockets towards the vehicle itself and passes DoIP messages over RP1210 clients: ISO13400_UDP (sent:
// destination IP, then the DoIP message; received: the sender's IP, then the message) and ISO13400_TCP (one DoIP
// message each way). Each message sent or received starts with a u32 length of the whole (timestamp included). The vehicle's DoIP entity is its first UDS unit, its logical address the unit's address, at
// the adapter's own address; SendCommand 1002 (GetDoipConfiguration) reports Ethernet configuration A.
using System.Buffers.Binary;
using System.Text;

namespace Vocom2Adapter;

public static class Doip
{
    public const int GetConfiguration = 1002, ConfigurationA = 2;

    private const ushort VehicleIdentificationRequest = 0x0001, VehicleIdentificationResponse = 0x0004,
        RoutingActivationRequest = 0x0005, RoutingActivationResponse = 0x0006, DiagnosticMessage = 0x8001,
        DiagnosticMessageAck = 0x8002, FunctionalAddress = 0xE400;

    private const byte RoutingSuccessfullyActivated = 0x10;

    public static void Send(Bus bus, Rp1210Client client, byte[] message)
    {
        var udp = client.Protocol == "ISO13400_UDP";
        var doip = message.Skip(udp ? 8 : 4).ToArray();
        if (doip.Length < 8 || bus.UdsUnits.FirstOrDefault() is not { } entity) return;
        var type = BinaryPrimitives.ReadUInt16BigEndian(doip.AsSpan(2));
        var payload = doip[8..];
        if (udp && type == VehicleIdentificationRequest)
        {
            var vin = Encoding.Latin1.GetBytes(Encoding.Latin1.GetString(entity.Dids.GetValueOrDefault((ushort)0xF190) ?? []).PadRight(17)[..17]);
            // VIN, logical address, EID and GID (6 bytes each), further action 0, VIN/GID synchronised 0.
            Receive(client, [.. client.Address.GetAddressBytes(), .. Message(VehicleIdentificationResponse, [.. vin, 0, entity.Address, .. new byte[12], 0, 0])]);
        }
        else if (!udp && type == RoutingActivationRequest)
        {
            Receive(client, Message(RoutingActivationResponse, [payload[0], payload[1], 0, entity.Address, RoutingSuccessfullyActivated, 0, 0, 0, 0]));
        }
        else if (!udp && type == DiagnosticMessage)
        {
            var target = BinaryPrimitives.ReadUInt16BigEndian(payload.AsSpan(2));
            Receive(client, Message(DiagnosticMessageAck, [payload[2], payload[3], payload[0], payload[1], 0]));
            foreach (var unit in bus.UdsUnits.Where(u => target == FunctionalAddress || target == u.Address))
            {
                if (unit.Handle(payload[4..], target == FunctionalAddress) is { } response)
                    Receive(client, Message(DiagnosticMessage, [0, unit.Address, payload[0], payload[1], .. response]));
            }
        }
    }

    private static void Receive(Rp1210Client client, byte[] message)
    {
        var length = new byte[4];
        BinaryPrimitives.WriteUInt32BigEndian(length, (uint)message.Length + 8);
        client.Receive([.. length, .. message]);
    }

    /// <summary>A DoIP message: protocol version 2 and its inverse, payload type, payload length, payload.</summary>
    private static byte[] Message(ushort type, byte[] payload)
    {
        var message = new byte[8 + payload.Length];
        message[0] = 0x02;
        message[1] = 0xFD;
        BinaryPrimitives.WriteUInt16BigEndian(message.AsSpan(2), type);
        BinaryPrimitives.WriteUInt32BigEndian(message.AsSpan(4), (uint)payload.Length);
        payload.CopyTo(message, 8);
        return message;
    }
}
