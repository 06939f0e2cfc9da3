/*
 * Requests execution of the update package with the given id; only null is rejected, so an empty
 * id reaches the handler unchanged.
 */
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateExecute;

internal class SovdVehicleUpdateExecuteMessage : RequestMessageBase<IVehicleUpdateExecuteResult>
{
    public SovdVehicleUpdateExecuteMessage(
        IObserver<IVehicleUpdateExecuteResult> observer,
        string updatePackageId) : base(observer)
    {
        ArgumentNullException.ThrowIfNull(updatePackageId);

        UpdatePackageId = updatePackageId;
    }

    public string UpdatePackageId { get; }
}
