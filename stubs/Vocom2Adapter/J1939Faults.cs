// Part of the Vocom2Adapter stand-in (see Program.cs): the simulated J1939 unit's previously active faults and
// the clearing of its faults (SAE J1939-73): DM2 (FECB) answers the "dm2" of its section of the vehicle file
// ({ "dtcs": [ ... ] }, as "dm1"); DM3 (FECC) clears the previously active faults and DM11 (FED3) the active ones
// too, in memory, each acknowledged (E800, positive) and logged.
using System.Text.Json.Nodes;

namespace Vocom2Adapter;

public sealed partial class J1939Unit
{
    public const int Dm2 = 0xFECB, Dm3 = 0xFECC, Dm11 = 0xFED3;

    /// <summary>The unit's previously active faults: "dtcs", as in DM1.</summary>
    public JsonObject Dm2Faults { get; }

    /// <summary>Handles a request for DM3 or DM11; false for another PGN.</summary>
    private bool Clear(int requested, byte requester)
    {
        if (requested is not (Dm3 or Dm11)) return false;
        Dm2Faults["dtcs"] = new JsonArray();
        if (requested == Dm11)
        {
            Dm1["dtcs"] = new JsonArray();
            // With no active fault no lamp is lit.
            Dm1["lamps"] = new JsonObject();
        }
        Console.WriteLine($"J1939 unit {Address:X2}: {(requested == Dm3 ? "DM3" : "DM11")} faults cleared");
        Send(new J1939Message(J1939Message.Acknowledgement, 6, Address, 0xFF,
            [0, 0xFF, 0xFF, 0xFF, requester, (byte)requested, (byte)(requested >> 8), (byte)(requested >> 16)]));
        return true;
    }
}
