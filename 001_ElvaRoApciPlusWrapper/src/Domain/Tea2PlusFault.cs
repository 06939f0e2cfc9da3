using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a TEA2Plus ECU fault.
    /// </summary>
    /// <seealso cref="ITea2PlusFault" />
    [ExcludeFromCodeCoverage]
    public class Tea2PlusFault : ITea2PlusFault
    {
        /// <inheritdoc />
        IFaultId IFault.Id => Id;

        /// <inheritdoc />
        public ITea2PlusFaultId Id { get; set; }

        /// <inheritdoc />
        public ITea2PlusNodeId NodeId { get; set; }

        /// <inheritdoc />
        public IDtc Dtc { get; set; }

        /// <inheritdoc />
        public DtcStatusByte DtcStatusByte { get; set; }

        /// <inheritdoc />
        public Status Status { get; set; }

        /// <inheritdoc />
        public bool IsInactiveHealed { get; set; }

        /// <inheritdoc />
        public bool IsInactiveRecent { get; set; }

        /// <inheritdoc />
        public string Doid { get; set; }

        /// <inheritdoc />
        public bool CaptionAreTextsTranslated { get; set; }

        /// <inheritdoc />
        public string Caption { get; set; }

        /// <inheritdoc />
        public bool FailureTypeByteTranslatedTextsAreTextsTranslated { get; set; }

        /// <inheritdoc />
        public string DtcFailureTypeByteTranslatedTexts { get; set; }

        /// <inheritdoc />
        public bool DtcStatusByteCaptionsAreTextsTranslated { get; set; }

        /// <inheritdoc />
        public IReadOnlyDictionary<DtcStatusByte, string> DtcStatusByteCaptions { get; set; }

        /// <inheritdoc />
        public ExtendedDatas ExtendedDatas { get; internal set; }

        /// <inheritdoc />
        public ITea2PlusSnapshot Snapshot { get; set; }
    }
}
