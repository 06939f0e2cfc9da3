/*
 * Result of reading a parameter on one node, with an optional value and an exception field. NodeId
 * and ProdComException stay null until they are assigned.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class ListParameterOutput : ValueObjectBase<ListParameterOutput, IListParameterOutput>, IListParameterOutput
{
    public IValue? Value { get; set; }

    public INodeId NodeId { get; set; } = default!;

    public ExceptionBase ProdComException { get; set; } = default!;
}
