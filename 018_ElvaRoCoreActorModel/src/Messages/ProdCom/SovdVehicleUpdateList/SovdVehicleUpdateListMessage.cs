/*
 * Requests the list of vehicle updates and carries only the result observer for
 * RequestMessageBase.
 */
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdVehicleUpdateList;

internal class SovdVehicleUpdateListMessage : RequestMessageBase<IVehicleUpdateListResult>
{
    public SovdVehicleUpdateListMessage(IObserver<IVehicleUpdateListResult> observer) : base(observer)
    {
    }
}
