/*
 * Bit flags for a parameter's policy. Bits 0 to 10 are consecutive, and HasPostProcessingRule
 * jumps to bit 16 (65536). For example, ReportUpdates combined with PersistValue gives 1 + 64 =
 * 65.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

[Serializable]
[Flags]
public enum PolicyFlags
{
    NoFlags = 0,
    ReportUpdates = 1 << 0,
    ReportValue = 1 << 1,
    SumAllOccurrences = 1 << 2,
    NotChecked = 1 << 3,
    NotIncludedInDownloadable = 1 << 4,
    Configurable = 1 << 5,
    PersistValue = 1 << 6,
    ValueAvailableImmediately = 1 << 7,
    TransferAtReplaceEcu = 1 << 8,
    ElementwiseAssignmentAllowed = 1 << 9,
    RemoteUpdateAllowedAnytime = 1 << 10,
    HasPostProcessingRule = 1 << 16
}
