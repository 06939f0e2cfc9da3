using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListLamps;

/// <summary>
///     Represents the internal protocol message used to evaluate whether a prodcom executor has completed all of its
///     lamp related actions.
/// </summary>
/// <param name="progress">The action progress tracker associated with this message.</param>
internal class ProdComListLampsCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
