/*
 * TEA2PLUS fault record: node, DTC and status, captions with flags telling whether each was
 * translated, extended data and snapshot.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// TEA2 Fault item.
    /// </summary>
    public interface ITea2PlusFault : IFault
    {
        ITea2PlusNodeId NodeId { get; }
        IDtc Dtc { get; }
        DtcStatusByte DtcStatusByte { get; }

        Status Status { get; }
        bool IsInactiveHealed { get; }
        bool IsInactiveRecent { get; }
        string Doid { get; }
        /// <summary>
        /// Each AreTextsTranslated flag comes right before the text property it describes.
        /// </summary>
        bool CaptionAreTextsTranslated { get; }
        string Caption { get; }
        bool FailureTypeByteTranslatedTextsAreTextsTranslated { get; }
        string DtcFailureTypeByteTranslatedTexts { get; }
        bool DtcStatusByteCaptionsAreTextsTranslated { get; }
        /// <summary>
        /// Captions keyed by DtcStatusByte value.
        /// </summary>
        IReadOnlyDictionary<DtcStatusByte, string> DtcStatusByteCaptions { get; }
        ExtendedDatas ExtendedDatas { get; }
        ITea2PlusSnapshot Snapshot { get; }
    }
}
