// Part of the Vocom2Adapter stand-in (see Program.cs): a simulated SAE J1587 control unit on the J1708 bus. It logs
// each message a J1708 client sends (`priority, MID, data`) and answers the parameter requests (PID 0, the requested
// PID) for the PIDs of its section with `MID, PID, value`. Its section of the vehicle file:
//   "j1587": { "mid": "80", "pids": { "F3": "<value>" } }
// Values are bytes as Latin-1 text, as in the UDS unit; a variable-length PID's value begins with its count.
using System.Text;
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public sealed class J1587Unit(JsonObject section, Bus bus)
{
    private readonly Dictionary<byte, byte[]> pids = (section["pids"]?.AsObject() ?? [])
        .ToDictionary(p => (byte)UdsUnit.Hex(p.Key), p => Encoding.Latin1.GetBytes((string)p.Value!));

    public byte Mid { get; } = (byte)UdsUnit.Hex((string)section["mid"]!);

    public void Receive(byte[] message)
    {
        if (message.Length < 2) return;
        Console.WriteLine($"J1587 unit {Mid:X2}: received {Convert.ToHexString(message, 1, message.Length - 1)}");
        if (message.Length >= 4 && message[2] == 0 && pids.TryGetValue(message[3], out var value))
            bus.Deliver("J1708", 1, [Mid, message[3], .. value]);
    }
}
