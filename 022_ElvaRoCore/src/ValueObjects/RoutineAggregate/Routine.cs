/*
 * Immutable description of a routine to run on a node of type TNodeId. It holds a routine code, a
 * Pcmd type, a value and flags for manual stop and Bendix, and the constructor sets every property
 * once.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ValueObjects.RoutineAggregate;

public class Routine<TNodeId> : IRoutine<TNodeId>
    where TNodeId : INodeId
{
    /// <summary>
    /// isBendix is optional and is false when it is omitted.
    /// </summary>
    public Routine(string routineCode, PcmdType pcmdType, TNodeId nodeId, IValue value, bool requiresManualStop, bool isBendix = false)
    {
        RoutineCode = routineCode;

        PcmdType = pcmdType;

        NodeId = nodeId;

        Value = value;

        IsBendix = isBendix;

        RequiresManualStop = requiresManualStop;
    }

    public string RoutineCode { get; }

    public PcmdType PcmdType { get; }

    public TNodeId NodeId { get; }

    public IValue Value { get; }

    public bool IsBendix { get; }

    public bool RequiresManualStop { get; }
}
