/*
 * Specializes NodeActorBase for IIso15765SovdNode nodes, but builds no routine messages for them.
 */
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Node;

internal class Iso15765SovdNodeActor : NodeActorBase<IIso15765SovdNode>
{
    public Iso15765SovdNodeActor(ILogService logService)
        : base(logService)
    {
    }

    /// <summary>
    /// Every call throws NotSupportedException, so no typed routine message is ever produced here.
    /// </summary>
    protected override NodeExecuteRoutineMessage<IIso15765SovdNode> CreateNodeExecuteRoutineMessage(
        NodeExecuteRoutineMessage message, IIso15765SovdNode node) =>
        throw new NotSupportedException();
}
