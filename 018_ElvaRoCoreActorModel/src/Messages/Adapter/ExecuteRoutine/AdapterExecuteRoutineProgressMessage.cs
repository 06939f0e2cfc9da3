/*
 * Progress update for a routine run, typed to IExecuteRoutineResult; the three constructors pass
 * the progress alone, the progress with a result, or the progress with an ExceptionBase error to
 * ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ExecuteRoutine;

internal class AdapterExecuteRoutineProgressMessage : ProgressMessageBase<IExecuteRoutineResult>
{
    public AdapterExecuteRoutineProgressMessage(IProgress progressAggregate) : base(progressAggregate)
    {
    }

    public AdapterExecuteRoutineProgressMessage(IProgress progress, IExecuteRoutineResult value) : base(progress, value)
    {
    }

    public AdapterExecuteRoutineProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
    {
    }
}
