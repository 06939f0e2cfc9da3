/*
 * Requests a set-time operation and carries only the result observer for RequestMessageBase.
 */
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetTime;

internal class SovdSetTimeMessage : RequestMessageBase<ISetTimeResult>
{
    public SovdSetTimeMessage(IObserver<ISetTimeResult> observer) : base(observer)
    {
    }
}
