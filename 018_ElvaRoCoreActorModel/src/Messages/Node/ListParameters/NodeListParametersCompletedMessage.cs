/*
 * Completion message for listing parameters on a node. It carries only the progress object, which
 * the primary constructor passes to CompletedMessage.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Node.ListParameters;

internal class NodeListParametersCompletedMessage(IProgress progress) : CompletedMessage(progress)
{

}
