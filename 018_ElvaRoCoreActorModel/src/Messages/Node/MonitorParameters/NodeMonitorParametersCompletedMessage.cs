/*
 * Completion message for parameter monitoring on a node. The primary constructor only forwards
 * progress to CompletedMessage.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Node.MonitorParameters;

internal class NodeMonitorParametersCompletedMessage(IProgress progress) : CompletedMessage(progress)
{

}
