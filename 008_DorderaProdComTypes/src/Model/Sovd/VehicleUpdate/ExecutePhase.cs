/*
 * Vehicle update phases: Prepare=0, then Execute=1.
 */
namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    public enum ExecutePhase
    {
        Prepare,
        Execute
    }
}
