using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListNodes;

/// <summary>
///     Represents the internal protocol message used to evaluate whether a prodcom executor has completed all of its list-nodes work.
/// </summary>
/// <param name="progress">The action progress tracker associated with this message.</param>
internal class ProdComListNodesCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
