using System;
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains properties for a TEA2Plus 2.0 fault.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusFaultProperties : ITea2PlusFaultProperties
    {
        /// <inheritdoc />
        public FaultProperty Flags { get; set; }

        /// <inheritdoc />
        public DtcFormat DtcFormat { get; set; }

        /// <inheritdoc />
        public SnapshotRecordNumber SnapshotRecordNumber { get; set; }

        /// <inheritdoc />
        public ExtendedDataRecordNumber ExtendedDataRecordNumber { get; set; }
    }
}
