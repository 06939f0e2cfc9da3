// Part of the Vocom2Adapter stand-in (see Program.cs): the simulated UDS unit's fault memory and unit control
// (ISO 14229 ReadDTCInformation, ClearDiagnosticInformation, ECUReset, CommunicationControl, ControlDTCSetting).
// Its faults are the "faults" of its section of the vehicle file, kept in memory (a clear removes them):
//   "faults": [ { "dtc": "<3 bytes hex>", "status": "<status byte hex>", "snapshot": "<record hex>" } ]
// where a snapshot record is its number, the number of DIDs, then each DID and its data.
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public sealed partial class UdsUnit
{
    private JsonArray faults = [];

    private void AddFaultServices(JsonObject section)
    {
        faults = section["faults"] as JsonArray ?? [];
        services[0x14] = ClearDiagnosticInformation;
        services[0x19] = ReadDtcInformation;
        services[0x11] = services[0x28] = services[0x85] = Control;
    }

    private List<(byte[] Dtc, byte Status, byte[]? Snapshot)> Faults() =>
        faults.Select(f => (Convert.FromHexString((string)f!["dtc"]!), Convert.FromHexString((string)f["status"]!)[0],
            f["snapshot"] is { } s ? Convert.FromHexString(((string)s!).Replace(" ", "")) : null)).ToList();

    private byte[] ReadDtcInformation(byte[] request)
    {
        var answer = new List<byte> { 0x59, request[1] };
        var dtcs = Faults();
        switch (request[1])
        {
            case 0x01 when request.Length == 3:
                var count = dtcs.Count(d => (d.Status & request[2]) != 0);
                return [0x59, 0x01, 0xFF, 0x01, (byte)(count >> 8), (byte)count];
            case 0x02 when request.Length == 3:
                answer.Add(0xFF);
                foreach (var d in dtcs.Where(d => (d.Status & request[2]) != 0)) answer.AddRange([.. d.Dtc, d.Status]);
                return [.. answer];
            case 0x0A when request.Length == 2:
                answer.Add(0xFF);
                foreach (var d in dtcs) answer.AddRange([.. d.Dtc, d.Status]);
                return [.. answer];
            case 0x03 when request.Length == 2:
                foreach (var d in dtcs.Where(d => d.Snapshot != null)) answer.AddRange([.. d.Dtc, d.Snapshot![0]]);
                return [.. answer];
            case 0x04 or 0x06 when request.Length == 6:
                var fault = dtcs.FirstOrDefault(d => d.Dtc.AsSpan().SequenceEqual(request.AsSpan(2, 3)));
                if (fault.Dtc == null) return Negative(request[0], RequestOutOfRange);
                answer.AddRange([.. fault.Dtc, fault.Status]);
                if (request[1] == 0x04 && fault.Snapshot != null && (request[5] == 0xFF || request[5] == fault.Snapshot[0]))
                    answer.AddRange(fault.Snapshot!);
                return [.. answer];
            default:
                return Negative(request[0], request.Length < 2 ? IncorrectLength : SubFunctionNotSupported);
        }
    }

    private byte[] ClearDiagnosticInformation(byte[] request)
    {
        if (request.Length != 4) return Negative(request[0], IncorrectLength);
        var group = Convert.ToHexString(request, 1, 3);
        var cleared = faults.Where(f => group == "FFFFFF" || (string)f!["dtc"]! == group).ToList();
        if (cleared.Count == 0 && group != "FFFFFF") return Negative(request[0], RequestOutOfRange);
        foreach (var fault in cleared) faults.Remove(fault);
        Console.WriteLine($"UDS unit {Address:X2}: ClearDiagnosticInformation {group}, {cleared.Count} faults cleared");
        return [0x54];
    }

    /// <summary>ECUReset, CommunicationControl and ControlDTCSetting: logged and confirmed.</summary>
    private byte[] Control(byte[] request)
    {
        if (request.Length < 2) return Negative(request[0], IncorrectLength);
        var name = request[0] switch { 0x11 => "ECUReset", 0x28 => "CommunicationControl", _ => "ControlDTCSetting" };
        Console.WriteLine($"UDS unit {Address:X2}: {name} {Convert.ToHexString(request, 1, request.Length - 1)}");
        return [(byte)(request[0] + 0x40), (byte)(request[1] & 0x7F)];
    }
}
