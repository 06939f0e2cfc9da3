/*
 * Data model that the J1939 metadata JSON resource is deserialized into: SPN/PGN entries and slot
 * records.
 */
using System.Collections.Generic;

namespace ElvaRo.Core.J1939.Metadata;

public class J1939Metadata
{
    public List<SpnPgn> SpnsPgns { get; set; }

    // ReSharper disable once IdentifierTypo
    public List<Slot> Slots { get; set; }
}
