using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ListFaults;

/// <summary>
///     Represents the internal protocol message used to evaluate whether a prodcom executor has completed all of its list-faults work..
/// </summary>
/// <param name="progress">The action progress tracker associated with this message.</param>
internal class ProdComListFaultsCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
