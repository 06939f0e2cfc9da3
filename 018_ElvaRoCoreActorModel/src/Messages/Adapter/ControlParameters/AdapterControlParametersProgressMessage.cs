/*
 * Progress update for control parameters, typed to IControlParametersResult; the three
 * constructors pass the progress alone, the progress with a result, or the progress with an
 * ExceptionBase error to ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ControlParameters;

internal class AdapterControlParametersProgressMessage : ProgressMessageBase<IControlParametersResult>
{
    public AdapterControlParametersProgressMessage(IProgress progressAggregate) : base(progressAggregate)
    {
    }

    public AdapterControlParametersProgressMessage(IProgress progress, IControlParametersResult value) : base(progress, value)
    {
    }

    public AdapterControlParametersProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
    {
    }
}
