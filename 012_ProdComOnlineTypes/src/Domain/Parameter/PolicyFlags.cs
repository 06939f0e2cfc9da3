/*
 * Bit flags for parameter policy; bits 0 to 10 and bit 16 are defined, so ReportUpdates |
 * PersistValue is 1 + 64 = 65, and bits 11 to 15 carry no named flag.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  [Serializable]
  [Flags]
  public enum PolicyFlags
  {
    NoFlags,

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

    HasPostProcessingRule = 1 << 16,
  }
}
