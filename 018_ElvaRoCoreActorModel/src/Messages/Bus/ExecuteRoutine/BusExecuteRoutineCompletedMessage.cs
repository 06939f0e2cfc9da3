/*
 * Signals that a bus routine execution finished, passing its progress unchanged to the
 * CompletedMessage base.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;

internal class BusExecuteRoutineCompletedMessage : CompletedMessage
{
    #region Constructors

    public BusExecuteRoutineCompletedMessage(IProgress progress)
        : base(progress)
    {
    }

    #endregion
}
