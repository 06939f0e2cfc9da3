// Part of the Vocom2Adapter stand-in (see Program.cs): the simulated UDS unit's fault memory and unit control
// (ISO 14229 ReadDTCInformation, ClearDiagnosticInformation, ECUReset, CommunicationControl, ControlDTCSetting).
// The faults are the unit's "faults" in the vehicle file ({"dtc": "3 bytes hex", "status": "1 byte hex",
// "snapshot": "record number, DID count, DIDs and data, hex"}); a clear removes them from memory.
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public static partial class Program
{
    /// <summary>
    /// The unit's answer to a fault or control request: the positive or negative response, an empty array when
    /// the request suppresses its positive response, or null for another service.
    /// </summary>
    public static byte[]? UdsFaults(JsonObject unit, byte[] request)
    {
        var faults = unit["faults"] as JsonArray ?? [];
        switch (request[0])
        {
            case 0x19 when request.Length >= 2:
                return ReadDtcInformation(faults, request);
            case 0x14 when request.Length == 4:
                var group = Hex(request[1..4]);
                var cleared = faults.Where(f => group == "FFFFFF" || (string)f!["dtc"]! == group).ToList();
                if (cleared.Count == 0 && group != "FFFFFF") return [0x7F, 0x14, 0x31];
                foreach (var fault in cleared) faults.Remove(fault);
                Console.WriteLine($"{unit["name"]}: ClearDiagnosticInformation {group}, {cleared.Count} faults cleared");
                return [0x54];
            case 0x11 or 0x28 or 0x85 when request.Length >= 2:
                var service = request[0] switch { 0x11 => "ECUReset", 0x28 => "CommunicationControl", _ => "ControlDTCSetting" };
                Console.WriteLine($"{unit["name"]}: {service} {Hex(request[1..])}");
                return (request[1] & 0x80) != 0 ? [] : [(byte)(request[0] + 0x40), request[1]];
            default:
                return null;
        }
    }

    private static byte[] ReadDtcInformation(JsonArray faults, byte[] request)
    {
        var dtcs = faults.Select(f => (Dtc: Bytes((string)f!["dtc"]!), Status: Bytes((string)f["status"]!)[0],
            Snapshot: f["snapshot"] is { } s ? Bytes((string)s!) : null)).ToList();
        var answer = new List<byte> { 0x59, request[1] };
        switch (request[1])
        {
            case 0x01 when request.Length == 3:
                var count = dtcs.Count(d => (d.Status & request[2]) != 0);
                return [0x59, 0x01, 0xFF, 0x01, (byte)(count >> 8), (byte)count];
            case 0x02 when request.Length == 3:
                answer.Add(0xFF);
                foreach (var d in dtcs.Where(d => (d.Status & request[2]) != 0)) answer.AddRange([.. d.Dtc, d.Status]);
                return [.. answer];
            case 0x0A:
                answer.Add(0xFF);
                foreach (var d in dtcs) answer.AddRange([.. d.Dtc, d.Status]);
                return [.. answer];
            case 0x03:
                foreach (var d in dtcs.Where(d => d.Snapshot != null)) answer.AddRange([.. d.Dtc, d.Snapshot![0]]);
                return [.. answer];
            case 0x04 or 0x06 when request.Length == 6:
                var fault = dtcs.FirstOrDefault(d => d.Dtc.SequenceEqual(request[2..5]));
                if (fault.Dtc == null) return [0x7F, 0x19, 0x31];
                answer.AddRange([.. fault.Dtc, fault.Status]);
                if (request[1] == 0x04 && fault.Snapshot != null && (request[5] == 0xFF || request[5] == fault.Snapshot[0]))
                    answer.AddRange(fault.Snapshot);
                return [.. answer];
            default:
                return [0x7F, 0x19, 0x12];
        }
    }

    private static byte[] Bytes(string hex) => Convert.FromHexString(hex.Replace(" ", ""));

    private static string Hex(byte[] bytes) => Convert.ToHexString(bytes);
}
