/*
 * Defines a read-only routine bound to a node id, with a one-byte command type, a routine code and
 * a value payload.
 */
namespace ElvaRo.Core.ValueObjects.RoutineAggregate;

using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// The out modifier makes the interface covariant in the node id type.
/// </summary>
public interface IRoutine<out TNodeId> where TNodeId : INodeId
{
    bool IsBendix { get; }
    TNodeId NodeId { get; }
    PcmdType PcmdType { get; }
    string RoutineCode { get; }
    IValue Value { get; }
    bool RequiresManualStop { get; }
}

public enum PcmdType : byte
{
    GetTestResult = 0x2c,
    GetStatusInput = 0x2d,
    ControlOutput = 0x2e,
    ExecuteTest = 0x2f,
    ExchangeData = 0x30,
    ResetData = 0x65,
}
