/*
 * Extends the fault contract with fault and node identifiers, the DTC with its status byte and
 * status, healed and recent flags, a Doid, a caption, failure type and status texts, snapshots and
 * extended data. Three of the text fields are paired with a flag that tells whether their texts
 * are translated.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Entities.Enums;
using static Torronix.ApciPlus.Tea2Plus.Commands.Fault.FaultProperty;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

public interface IFaultEx
    : IFault
{
    bool Equals(Tea2PlusFault other);

    Tea2PlusFaultId Id { get; }
    Tea2PlusNodeId NodeId { get; }
    Dtc Dtc { get; }
    DtcStatusByte DtcStatusByte { get; }
    Status Status { get; }
    bool IsInactiveHealed { get; }
    bool IsInactiveRecent { get; }

    // Doid
    string Doid { get; }

    bool CaptionAreTextsTranslated { get; }
    string Caption { get; }

    // DtcFailureTypeByte
    bool FailureTypeByteTranslatedTextsAreTextsTranslated { get; }
    string DtcFailureTypeByteTranslatedTexts { get; set; }

    // DtcStatusByte
    bool DtcStatusByteCaptionsAreTextsTranslated { get; }
    /// <summary>
    /// Settable, so status captions can be assigned after creation; ActiveDtcStatusFlags below has
    /// only a getter.
    /// </summary>
    IDictionary<DtcStatusByte, string> DtcStatusByteCaptions { get; set; }
    IDictionary<DtcStatusByte, string> ActiveDtcStatusFlags { get; }

    ISnapshots Snapshots { get; }
    ExtendedDatas ExtendedDatas { get; }
}
