using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteSessionPump;

/// <summary>
///     Represents the internal protocol message used to evaluate whether a prodcom executor has completed all of its
///     execute-session-pump related work.
/// </summary>
/// <param name="progress">The action progress tracker associated with this message.</param>
internal class ProdComExecuteSessionPumpCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
