/*
 * Completion message for listing a node's faults. It holds only the progress object, which the
 * primary constructor passes to CompletedMessage.
 */
using System;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Node.ListFaults;

internal class NodeListFaultsCompletedMessage(IProgress progress) : CompletedMessage(progress)
{

}
