/*
 * Subscribes an observer to ProdCom status values; the constructor rejects a null observer with
 * ArgumentNullException and keeps the observer read-only.
 */
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorProdComStatus;

internal class MonitorProdComStatusMessage : MessageBase
{
    public MonitorProdComStatusMessage(
        IObserver<ProdComStatus> observer)
    {
        ArgumentNullException.ThrowIfNull(observer);

        Observer = observer;
    }

    public IObserver<ProdComStatus> Observer { get; }
}
