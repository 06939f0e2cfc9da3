// Part of the Vocom2Adapter stand-in (see Program.cs): the simulated J1939 unit's diagnostic messages (J1939-73):
// DM1 (active faults and lamps) and DM2 (previously active faults) on request, DM3 and DM11 clearing them. The
// faults are the unit's "activeFaults" and "previouslyActiveFaults" ({"spn", "fmi", "occurrences"}) and its
// "lamps" (two bytes hex: lamp states, flash states) in the vehicle file; a clear removes them from memory.
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public static partial class Program
{
    private const int PgnDm1 = 0xFECA, PgnDm2 = 0xFECB, PgnDm3 = 0xFECC, PgnDm11 = 0xFED3, PgnAcknowledgement = 0xE800;

    /// <summary>
    /// The unit's answer to a request for <paramref name="pgn"/>: the PGN and data of the message it sends, or
    /// null when the PGN is not one of its diagnostic messages.
    /// </summary>
    public static (int Pgn, byte[] Data)? J1939Faults(JsonObject unit, int pgn)
    {
        switch (pgn)
        {
            case PgnDm1:
                var active = FaultList(unit, "activeFaults");
                // The lamps stay lit while an active fault is present.
                byte[] lamps = active.Count > 0 ? Convert.FromHexString((string?)unit["lamps"] ?? "00FF") : [0x00, 0xFF];
                return (pgn, DiagnosticMessage(lamps, active));
            case PgnDm2:
                return (pgn, DiagnosticMessage([0x00, 0xFF], FaultList(unit, "previouslyActiveFaults")));
            case PgnDm3 or PgnDm11:
                // DM3 clears the previously active faults, DM11 the active ones as well.
                FaultList(unit, "previouslyActiveFaults").Clear();
                if (pgn == PgnDm11) FaultList(unit, "activeFaults").Clear();
                Console.WriteLine($"{unit["name"]}: {(pgn == PgnDm3 ? "DM3" : "DM11")} faults cleared");
                return (PgnAcknowledgement, [0x00, 0xFF, 0xFF, 0xFF, 0xF9, (byte)pgn, (byte)(pgn >> 8), (byte)(pgn >> 16)]);
            default:
                return null;
        }
    }

    private static JsonArray FaultList(JsonObject unit, string name) => unit[name] as JsonArray ?? (JsonArray)(unit[name] = new JsonArray());

    /// <summary>Two lamp bytes, then per fault the SPN (19 bits), FMI (5 bits) and occurrence count; a list with
    /// no fault carries one empty fault, padded to 8 bytes.</summary>
    private static byte[] DiagnosticMessage(byte[] lamps, JsonArray faults)
    {
        var data = new List<byte>(lamps);
        foreach (var fault in faults)
        {
            var spn = (int)fault!["spn"]!;
            data.AddRange([(byte)spn, (byte)(spn >> 8), (byte)(((spn >> 11) & 0xE0) | ((int)fault["fmi"]! & 0x1F)),
                (byte)(((int?)fault["occurrences"] ?? 1) & 0x7F)]);
        }
        if (faults.Count == 0) data.AddRange([0, 0, 0, 0, 0xFF, 0xFF]);
        return [.. data];
    }
}
