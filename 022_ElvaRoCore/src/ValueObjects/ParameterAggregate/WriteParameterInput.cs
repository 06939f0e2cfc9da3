/*
 * Request to write values to one node, keyed by parameter identifier. The map is optional, and
 * NodeId stays null until it is assigned.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class WriteParameterInput : ValueObjectBase<WriteParameterInput, IWriteParameterInput>, IWriteParameterInput
{
    public IReadOnlyDictionary<IParameterId, IValue>? ParameterFilters { get; set; }

    public INodeId NodeId { get; set; } = default!;
}
