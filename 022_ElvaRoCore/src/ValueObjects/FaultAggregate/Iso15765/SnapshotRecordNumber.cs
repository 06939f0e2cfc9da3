/*
 * Snapshot record selector with the values 0 and 1, and All as 2.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    public enum SnapshotRecordNumber
    {
        StoredWhenConfirmed = 0,
        StoredAtPrefailed = 1,
        All = 2,
    }
}
