/*
 * Holds the settings for one software download as internal settable properties: the diagnostic
 * services layer, the sequence controls, the priority, the fingerprint and several flags. It has
 * no logic of its own, so each value is whatever its creator assigned.
 */
using System;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    class Tea2PlusSoftwareDownloadRequest
    {
        #region Properties
        /// <summary>
        /// The type is fully qualified because no using directive imports its namespace.
        /// </summary>
        internal Communication.Iso15765.ApplicationLayer.IDiagnosticServices AppLayer { get; set; }
        internal UInt16 Sa { get; set; }
        internal Boolean AbortOnNodeError { get; set; }
        internal ISequenceControl SequenceControl { get; set; }
        internal Int32 Priority { get; set; }
        internal Fingerprint Fingerprint { get; set; }
        internal bool EraseMemoryOnly { get; set; }
        internal GetKeyForPrimaryBootloaderApproval GetKeyForPrimaryBootloaderApproval { get; set; }
        internal ISequenceControl BootloaderSequenceControl { get; set; }
        internal bool WriteFingerPrintAt00SeedResp { get; set; }

        #endregion
    }
}
