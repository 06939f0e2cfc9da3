/*
 * Parameter policy bits, plus an internal set of parameter property bits.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

[Flags]
public enum PolicyFlags
{
    NoFlags = 0,
    ReportUpdates = 1,
    ReportValue = 2,
    SumAllOccurrences = 4,
    NotChecked = 8,
    NotIncludedInDownloadable = 16,
    Configurable = 32,
    PersistValue = 64,
    ValueAvailableImmediately = 128,
    TransferAtReplaceEcu = 256,
    ElementwiseAssignmentAllowed = 512,
    RemoteUpdateAllowedAnytime = 1024,

    /// <summary>
    /// HasPostProcessingRule is bit 16, far above the other flags, which stop at 1024 (bit 10).
    /// </summary>
    HasPostProcessingRule = 65536, //0x010000
}

/// <summary>
/// The values skip 2, so the bits in use are 1, 4, 8, 16, 32 and 64.
/// </summary>
[Flags]
internal enum ParameterProperty
{
    //filters
    TranslatedTexts = 1,
    Definition = 4,
    Binding = 8,
    Value = 16,
    Groups = 32,
    RelatedValues = 64,
}
