/*
 * Progress update for a clear-faults run that carries one clear-fault result next to the progress
 * handed to ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ClearFaults;

internal class AdapterClearFaultsProgressMessage : ProgressMessageBase
{
    public IClearFaultResult ClearFaultResult { get; }

    public AdapterClearFaultsProgressMessage(IProgress progress, IClearFaultResult clearFaultResult) : base(progress)
    {
        ClearFaultResult = clearFaultResult;
    }
}
