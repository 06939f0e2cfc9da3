/*
 * List parameter filter that matches one parameter identifier, with an optional node. ParameterId
 * stays null until it is assigned.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class ParameterIdFilter : ValueObjectBase<ParameterIdFilter, IParameterIdFilter, IListParameterFilter>, IParameterIdFilter
{
    public IParameterId ParameterId { get; set; } = default!;

    public INode? Node { get; set; }
}
