/*
 * Completion message for a routine run; it only passes the progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ExecuteRoutine;

internal class AdapterExecuteRoutineCompletedMessage : CompletedMessage
{
    public AdapterExecuteRoutineCompletedMessage(IProgress progress) : base(progress)
    {
    }
}
