using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteRoutine;

/// <summary>
///     Represents the actor model message that initiates the product execute routine process.
/// </summary>
/// <param name="observer">The observer used to notify the receiving actors</param>
/// <param name="partnerId">The partner (i.e. mobile client) id.</param>
/// <param name="routineCode">The code of the routine to be executed.</param>
/// <param name="pcmd">The PCMD value to be used for the routine execution.</param>
/// <param name="nodeId">The node ID of the routine that shall be executed.</param>
/// <param name="value">The input value to be used for the routine execution.</param>
/// <param name="requiresManualStop">A flag indicating whether the routine execution requires a manual stop.</param>
/// <param name="cancellationToken">A cancellation token to propagate notification whether the operation should be cancelled.</param>
internal class ExecuteRoutineMessage(
    IObserver<IExecuteRoutineResult> observer,
    string partnerId,
    string routineCode,
    PcmdType pcmd,
    INodeId nodeId,
    IValue value,
    bool requiresManualStop,
    CancellationToken cancellationToken) : RequestMessageBase<IExecuteRoutineResult>(observer)
{
    /// <inheritdoc />
    public string PartnerId { get; } = partnerId;

    /// <inheritdoc />
    public string RoutineCode { get; } = routineCode;

    /// <inheritdoc />
    public PcmdType Pcmd { get; } = pcmd;

    /// <inheritdoc />
    public INodeId NodeId { get; } = nodeId;

    /// <inheritdoc />
    public IValue Value { get; } = value;

    /// <inheritdoc />
    public CancellationToken CancellationToken { get; } = cancellationToken;

    /// <inheritdoc />
    public bool RequiresManualStop { get; } = requiresManualStop;
}
