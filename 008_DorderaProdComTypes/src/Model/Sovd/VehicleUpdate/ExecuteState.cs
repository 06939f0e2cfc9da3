/*
 * States of a vehicle update execution, numbered implicitly from Pending=0 to RollbackFailed=15,
 * so reordering changes their values.
 */
namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    public enum ExecuteState
    {
        Pending,
        Delivered,
        Registered,
        Downloading,
        Downloaded,
        Preparing,
        Prepared,
        Executing,
        Installing,
        Deployed,
        Failed,
        Skipped,
        Scrapped,
        RollingBack,
        RollbackOk,
        RollbackFailed
    }
}
