/*
 * Requests a product power-state read; it carries only the result observer, which
 * RequestMessageBase keeps.
 */
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ReadProductPowerState;

internal class ReadProductPowerStateMessage : RequestMessageBase<IProductPowerStateResult>
{
    public ReadProductPowerStateMessage(IObserver<IProductPowerStateResult> observer) : base(observer)
    {
    }
}
