// Part of the Vocom2Adapter stand-in (see Program.cs): a simulated SAE J1939 control unit. It answers requests
// (PGN EA00) for its address claim (EE00, its NAME), its DM1 (FECA) and the PGNs of its section, and broadcasts
// its DM1 each second and the PGNs that "broadcast" names at their period (ms). Its section of the vehicle file:
//   "j1939": { "channel": 1, "baud": 500000, "address": "00", "name": "<8 bytes>", "pgns": { "FEEB": "...", ... },
//              "broadcast": { "F004": 100 }, "dm1": { "lamps": { "amberWarning": 1, ... }, "dtcs": [ { "spn": 110,
//              "fmi": 0, "oc": 3 } ] } }
// Values are bytes as Latin-1 text, as in the UDS unit. The adapter handles the transport protocol: a J1939 client
// sends and receives whole messages, `PGN (3 bytes, little-endian), priority, source, destination, data`.
using System.Text;
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public sealed record J1939Message(int Pgn, byte Priority, byte Source, byte Destination, byte[] Data)
{
    public const int Request = 0xEA00, Acknowledgement = 0xE800, AddressClaimed = 0xEE00, Dm1 = 0xFECA;

    public static J1939Message FromClient(byte[] message) =>
        new(message[0] | message[1] << 8 | message[2] << 16, (byte)(message[3] & 7), message[4], message[5], message[6..]);

    public byte[] ToClient() => [(byte)Pgn, (byte)(Pgn >> 8), (byte)(Pgn >> 16), Priority, Source, Destination, .. Data];

    /// <summary>The frame on raw CAN (type 1, 29-bit id): only single frames, as the transport protocol is the adapter's.</summary>
    public byte[]? ToCan()
    {
        if (Data.Length > 8) return null;
        var pduSpecific = (Pgn >> 8 & 0xFF) < 0xF0 ? Destination : Pgn & 0xFF;
        var id = (uint)(Priority << 26 | (Pgn & 0x3FF00) << 8 | pduSpecific << 8 | Source);
        return [1, (byte)(id >> 24), (byte)(id >> 16), (byte)(id >> 8), (byte)id, .. Data];
    }
}

public sealed partial class J1939Unit
{
    private readonly Bus bus;
    private readonly Dictionary<int, byte[]> pgns = new();
    private readonly List<Timer> timers = new();

    public J1939Unit(JsonObject section, Bus bus)
    {
        this.bus = bus;
        Channel = (int?)section["channel"] ?? 1;
        Baud = (int?)section["baud"] ?? 500000;
        Address = (byte)UdsUnit.Hex((string)section["address"]!);
        pgns[J1939Message.AddressClaimed] = Encoding.Latin1.GetBytes((string)section["name"]!);
        foreach (var (pgn, value) in section["pgns"]?.AsObject() ?? [])
            pgns[UdsUnit.Hex(pgn)] = Encoding.Latin1.GetBytes((string)value!);
        Dm1 = section["dm1"] as JsonObject ?? new JsonObject();
        Dm2Faults = section["dm2"] as JsonObject ?? new JsonObject();
        timers.Add(new Timer(_ => Broadcast(J1939Message.Dm1), null, 0, 1000));
        foreach (var (pgn, period) in section["broadcast"]?.AsObject() ?? [])
        {
            var number = UdsUnit.Hex(pgn);
            timers.Add(new Timer(_ => Broadcast(number), null, 0, (int)period!));
        }
    }

    public int Channel { get; }

    public int Baud { get; }

    public byte Address { get; }

    /// <summary>The unit's active faults and lamps: "lamps" (malfunction, redStop, amberWarning, protect: 0 off, 1 on), "dtcs".</summary>
    public JsonObject Dm1 { get; }

    /// <summary>A message on the bus: requests to this unit (or to all) are answered, or refused where the PGN is not held.</summary>
    public void Receive(J1939Message message)
    {
        if (message.Pgn != J1939Message.Request || message.Data.Length < 3 || message.Destination != Address && message.Destination != 0xFF) return;
        var requested = message.Data[0] | message.Data[1] << 8 | message.Data[2] << 16;
        if (Clear(requested, message.Source)) return;
        if (Data(requested) is { } data)
            Send(new J1939Message(requested, 6, Address, message.Source, data));
        else if (message.Destination == Address)
            Send(new J1939Message(J1939Message.Acknowledgement, 6, Address, 0xFF,
                [1, 0xFF, 0xFF, 0xFF, message.Source, (byte)requested, (byte)(requested >> 8), (byte)(requested >> 16)]));
    }

    private byte[]? Data(int pgn)
    {
        if (pgn is not (J1939Message.Dm1 or Dm2)) return pgns.GetValueOrDefault(pgn);
        var dm = pgn == Dm2 ? Dm2Faults : Dm1;
        // DM1 and DM2: lamp status (two bits a lamp: malfunction, red stop, amber warning, protect), flash (none), then per
        // DTC SPN (19 bits), FMI (5 bits), occurrence count (7 bits); padded to 8 bytes.
        var lamps = dm["lamps"];
        int Lamp(string name) => (int?)lamps?[name] ?? 0;
        var data = new List<byte> { (byte)(Lamp("malfunction") << 6 | Lamp("redStop") << 4 | Lamp("amberWarning") << 2 | Lamp("protect")), 0xFF };
        foreach (var dtc in dm["dtcs"]?.AsArray() ?? [])
        {
            var spn = (int)dtc!["spn"]!;
            data.AddRange([(byte)spn, (byte)(spn >> 8), (byte)(spn >> 16 << 5 | (int)dtc["fmi"]!), (byte)((int?)dtc["oc"] ?? 1)]);
        }
        if (data.Count == 2) data.AddRange([0, 0, 0, 0]);
        while (data.Count < 8) data.Add(0xFF);
        return data.ToArray();
    }

    private void Broadcast(int pgn)
    {
        if (Data(pgn) is { } data) Send(new J1939Message(pgn, 6, Address, 0xFF, data));
    }

    private void Send(J1939Message message)
    {
        bus.Deliver("J1939", Channel, message.ToClient());
        if (message.ToCan() is { } frame) bus.Deliver("CAN", Channel, frame);
    }
}
