/*
 * Completion message for routine execution on a node. The primary constructor hands the progress
 * object to CompletedMessage, and the class adds no members of its own.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;

internal class NodeExecuteRoutineCompletedMessage(IProgress progress) : CompletedMessage(progress)
{
}
