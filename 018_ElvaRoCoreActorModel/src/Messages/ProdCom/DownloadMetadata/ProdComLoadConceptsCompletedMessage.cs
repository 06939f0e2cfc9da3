using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.DownloadMetadata;

/// <summary>
///     Represents the internal protocol message used to evaluate whether a prodcom executor has completed all of its
///     load concepts related actions.
/// </summary>
/// <param name="progress">The action progress tracker associated with this message.</param>
internal class ProdComLoadConceptsCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
