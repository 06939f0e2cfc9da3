using Akka;
using Akka.Actor;
using Akka.Event;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ControlParameters;

/// <summary>
/// Completion message for controlling parameters. The primary constructor passes only progress to
/// CompletedMessage.
/// </summary>
internal class ProdComControlParametersCompletedMessage(IProgress progress) : CompletedMessage(progress)
{

}
