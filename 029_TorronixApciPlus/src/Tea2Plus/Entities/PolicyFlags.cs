/*
 * Flag set of parameter policies that can be combined, e.g. ReportUpdates | PersistValue = 0x41.
 * HasPostProcessingRule is 0x10000, above the bits the other flags use.
 */
using System;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

[Flags]
public enum PolicyFlags
{
    NoFlags = 0,
    ReportUpdates = 0x0001,
    ReportValue = 0x0002,
    SumAllOccurrences = 0x0004,
    NotChecked = 0x0008,
    NotIncludedInDownloadable = 0x0010,
    Configurable = 0x0020,
    PersistValue = 0x0040,
    ValueAvailableImmediately = 0x0080,
    TransferAtReplaceEcu = 0x0100,
    ElementwiseAssignmentAllowed = 0x0200,
    RemoteUpdateAllowedAnytime = 0x0400,
    AlternativeFunctionalityMode = 0x0800,
    HasPostProcessingRule = 0x10000
}
