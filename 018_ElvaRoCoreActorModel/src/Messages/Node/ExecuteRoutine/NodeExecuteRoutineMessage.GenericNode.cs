/*
 * Adds a typed node to the routine-execution message. Every other argument, including the
 * cancellation token, goes unchanged to the non-generic NodeExecuteRoutineMessage. Node is exposed
 * get-only with whatever value was passed in.
 */
using PcmdType = ElvaRo.Core.ValueObjects.RoutineAggregate.PcmdType;
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

using System;
using System.Threading;

namespace ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;

internal class NodeExecuteRoutineMessage<TNode> : NodeExecuteRoutineMessage
{
  public NodeExecuteRoutineMessage(
    IValue value,
    IConnection connection,
    IConnectionInformation connectionInformation,
    IProductInformation productInformation,
    string partnerId,
    IActorRef replyTo,
    string routineCode,
    PcmdType pcmd,
    bool requiresManualStop,
    TNode node,
    CancellationToken cancellationToken)
    : base(value, connection, connectionInformation, productInformation, partnerId, replyTo, routineCode, pcmd, requiresManualStop, cancellationToken)
  {
    ArgumentNullException.ThrowIfNull(nameof(node));
    Node = node;
  }

  public TNode Node { get; }
}
