/*
 * Packs the inputs for running a routine on one node: partner id, routine code, a PcmdType, the
 * node id, an optional value, a manual-stop flag and a cancellation token. The constructor stores
 * each argument without checks.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public class ExecuteRoutineCommand : IExecuteRoutineCommand
{
    public ExecuteRoutineCommand(
        string partnerId,
        string routineCode,
        PcmdType pcmd,
        INodeId nodeId,
        IValue? value,
        bool requiresManualStop,
        CancellationToken cancellationToken)
    {
        PartnerId = partnerId;
        RoutineCode = routineCode;
        NodeId = nodeId;
        Value = value;
        CancellationToken = cancellationToken;
        Pcmd = pcmd;
        RequiresManualStop = requiresManualStop;
    }

    public string PartnerId { get; }

    public string RoutineCode { get; }

    /// <summary>
    /// Pcmd is the only property with a public setter, so it can change after construction while
    /// the others stay fixed.
    /// </summary>
    public PcmdType Pcmd { get; set; }

    public INodeId NodeId { get; }

    public IValue? Value { get; }

    public CancellationToken CancellationToken { get; }

    public bool RequiresManualStop { get; }
}
