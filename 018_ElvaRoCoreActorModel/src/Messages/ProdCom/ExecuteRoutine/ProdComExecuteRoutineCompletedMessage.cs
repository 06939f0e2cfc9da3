using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteRoutine;

/// <summary>
///     Represents the internal protocol message used to evaluate whether a prodcom executor has completed all of its execute-routine-related work.
/// </summary>
/// <param name="progress">The action progress tracker associated with this message.</param>
internal class ProdComExecuteRoutineCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
