/*
 * Completion message for reading J1587 freeze frames. It carries only the progress object, which
 * the primary constructor passes to CompletedMessage.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Node.ListFaults;

internal class J1587NodeReadFreezeFrameCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
