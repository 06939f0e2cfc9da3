/*
 * Record type tagged on ISO 14229 snapshot entries, with explicit values 0, 1 and 2.
 */
namespace Dordera.ProdCom.Types.Model.Fault
{
    public enum SnapshotRecordType
    {
        StoredWhenConfirmed = 0,
        StoredAtPrefailed = 1,
        All = 2
    }
}
