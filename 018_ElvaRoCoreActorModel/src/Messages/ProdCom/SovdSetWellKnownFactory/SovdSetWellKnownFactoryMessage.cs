/*
 * Requests that a well-known configuration URL be set; a null URL throws ArgumentNullException,
 * and an empty or whitespace URL throws ArgumentException.
 */
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdSetWellKnownFactory;

internal class SovdSetWellKnownFactoryMessage
    : RequestMessageBase<ISetWellKnownFactoryResult>
{
    public SovdSetWellKnownFactoryMessage(
        IObserver<ISetWellKnownFactoryResult> observer,
        string wellKnownConfigUrl)
        : base(observer)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(wellKnownConfigUrl);

        WellKnownConfigUrl = wellKnownConfigUrl;
    }

    public string WellKnownConfigUrl { get; }
}
