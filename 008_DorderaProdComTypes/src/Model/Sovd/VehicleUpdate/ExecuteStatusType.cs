/*
 * Coarse execution status: Pending, InProgress, Failed, Completed (0 to 3).
 */
namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    public enum ExecuteStatusType
    {
        Pending,
        InProgress,
        Failed,
        Completed
    }
}
