/*
 * Loads J1939 SPN/PGN and slot metadata from a JSON resource embedded in the executing assembly,
 * and answers lookups against it. The constructor reads and deserializes the whole document once.
 * Each query then filters the in-memory lists by PGN, SPN or slot number.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace ElvaRo.Core.J1939.Metadata;

internal class J1939MetadataProvider : IJ1939MetadataProvider
{
    private readonly J1939Metadata Metadata;
    private readonly List<SpnPgn> EmptySpnPgn = new(0);

    public J1939MetadataProvider()
    {
        var assembly = Assembly.GetExecutingAssembly();
        // NOTE: "J1939Metadata.json" should be marked as an Embedded Resource in ProdCom.Core project
        var metadataFile = typeof(J1939MetadataProvider).Namespace + "." + "J1939Metadata" + ".json";

        // The resource name is this class's namespace followed by ".J1939Metadata.json".
        using var fs = assembly.GetManifestResourceStream(metadataFile);
        using var sr = new StreamReader(fs);
        var metadata = sr.ReadToEnd();
        Metadata = JsonConvert.DeserializeObject<J1939Metadata>(metadata);
    }

    public IReadOnlyList<SpnPgn> GetPgnMetadata(uint? pgnNumber, uint? spn = default)
    {
        if (!pgnNumber.HasValue)
        {
            // A null PGN returns the one shared empty list instead of allocating a new one.
            return EmptySpnPgn;
        }

        if (!spn.HasValue)
        {
            // With a PGN but no SPN, every entry of that PGN is returned.
            return Metadata.SpnsPgns.Where(md => md.Pgn == pgnNumber).ToList();
        }

        return Metadata.SpnsPgns.Where(data => data.Pgn == pgnNumber && data.Spn == spn).ToList();
    }

    public SpnPgn GetPgnMetadata(uint pgnNumber)
    {
        // Returns the first matching entry in file order, or null when no entry has this PGN.
        return Metadata.SpnsPgns.FirstOrDefault(x => x.Pgn == pgnNumber);
    }

    public Slot GetSlot(int slotNumber)
    {
        return Metadata.Slots.FirstOrDefault(x => x.SlotIdentifier == slotNumber);
    }
}
