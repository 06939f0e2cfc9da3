// Part of the Vocom2Adapter stand-in (see Program.cs): a simulated UDS (ISO 14229) control unit on CAN. Its state
// (session, data identifiers) lives in memory, read from its section of the vehicle file:
//   "uds": { "channel": 1, "baud": 500000, "address": "17", "dids": { "F190": "<value>", ... } }
// A DID's value is its bytes as Latin-1 text (JSON \u00XX escapes for bytes that are not text). One method a
// service, dispatched by service id.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public sealed partial class UdsUnit
{
    private const byte ServiceNotSupported = 0x11, SubFunctionNotSupported = 0x12, IncorrectLength = 0x13,
        RequestOutOfRange = 0x31;

    private readonly Dictionary<byte, Func<byte[], byte[]>> services;

    public UdsUnit(JsonObject section)
    {
        Channel = (int?)section["channel"] ?? 1;
        Baud = (int?)section["baud"] ?? 500000;
        Address = (byte)Hex((string)section["address"]!);
        this.section = section;
        foreach (var (did, value) in section["dids"]?.AsObject() ?? [])
            Dids[(ushort)Hex(did)] = Encoding.Latin1.GetBytes((string)value!);
        services = new()
        {
            [0x10] = DiagnosticSessionControl,
            [0x22] = ReadDataByIdentifier,
            [0x27] = SecurityAccess,
            [0x2E] = WriteDataByIdentifier,
            [0x2F] = InputOutputControlByIdentifier,
            [0x31] = RoutineControl,
            [0x3E] = TesterPresent,
        };
        AddFaultServices(section);
        AddFileTransfer(services);
    }

    partial void AddFileTransfer(Dictionary<byte, Func<byte[], byte[]>> services);

    public int Channel { get; }

    public int Baud { get; }

    public byte Address { get; }

    public byte Session { get; private set; } = 1;

    public Dictionary<ushort, byte[]> Dids { get; } = new();

    public static int Hex(string text) => int.Parse(text, NumberStyles.HexNumber);

    /// <summary>
    /// Answers a request, or null where none is sent: a positive answer whose sub-function asks it suppressed, and
    /// on a functional request the negative answers that ISO 14229 keeps off the bus.
    /// </summary>
    public byte[]? Handle(byte[] request, bool functional)
    {
        byte[] response;
        lock (services)
        {
            response = request.Length == 0 ? Negative(0, IncorrectLength)
                : services.TryGetValue(request[0], out var service) ? service(request)
                : Negative(request[0], ServiceNotSupported);
        }
        var negative = response[0] == 0x7F;
        if (!negative && SuppressPositiveResponse(request)) return null;
        if (negative && functional && response[2] is ServiceNotSupported or SubFunctionNotSupported or RequestOutOfRange) return null;
        return response;
    }

    private bool SuppressPositiveResponse(byte[] request) => request.Length > 1 && (request[1] & 0x80) != 0 && request[0] is 0x10 or 0x3E or 0x11 or 0x28 or 0x85;

    public static byte[] Negative(byte service, byte code) => [0x7F, service, code];

    private byte[] DiagnosticSessionControl(byte[] request)
    {
        if (request.Length != 2) return Negative(request[0], IncorrectLength);
        var session = (byte)(request[1] & 0x7F);
        if (session is < 1 or > 3) return Negative(request[0], SubFunctionNotSupported);
        Session = session;
        // P2 50 ms, P2* 5000 ms (in units of 10 ms).
        return [0x50, session, 0x00, 0x32, 0x01, 0xF4];
    }

    private byte[] ReadDataByIdentifier(byte[] request)
    {
        if (request.Length < 3 || request.Length % 2 == 0) return Negative(request[0], IncorrectLength);
        var response = new List<byte> { 0x62 };
        for (var i = 1; i < request.Length; i += 2)
        {
            if (Dids.TryGetValue((ushort)(request[i] << 8 | request[i + 1]), out var value))
                response.AddRange([request[i], request[i + 1], .. value]);
        }
        return response.Count > 1 ? response.ToArray() : Negative(request[0], RequestOutOfRange);
    }

    private byte[] TesterPresent(byte[] request) =>
        request.Length != 2 ? Negative(request[0], IncorrectLength)
        : (request[1] & 0x7F) != 0 ? Negative(request[0], SubFunctionNotSupported)
        : [0x7E, 0x00];
}
