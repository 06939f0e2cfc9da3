/*
 * Requests a forced CSR for a list of Ecus strings; the list is stored unchecked and may be null.
 */
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.SovdForceCsr;

internal class SovdForceCsrMessage : RequestMessageBase<IForceCsrResult>
{
    public SovdForceCsrMessage(IObserver<IForceCsrResult> observer, IReadOnlyList<string> ecus)
        : base(observer)
    {
        Ecus = ecus;
    }

    public IReadOnlyList<string> Ecus { get; }
}
