/*
 * Completion message for a clear-faults run; it only passes the given progress to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ClearFaults;

internal class AdapterClearFaultsCompletedMessage : CompletedMessage
{
    public AdapterClearFaultsCompletedMessage(IProgress progress) : base(progress)
    {
    }
}
