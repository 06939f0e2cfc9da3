/*
 * Progress update for a fault listing, typed to IFaultResult; the three constructors pass the
 * progress alone, the progress with a result, or the progress with an ExceptionBase error to
 * ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ListFaults;

internal class AdapterListFaultsProgressMessage : ProgressMessageBase<IFaultResult>
{
    public AdapterListFaultsProgressMessage(IProgress progressAggregate) : base(progressAggregate)
    {
    }

    public AdapterListFaultsProgressMessage(IProgress progress, IFaultResult value) : base(progress, value)
    {
    }

    public AdapterListFaultsProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
    {
    }
}
