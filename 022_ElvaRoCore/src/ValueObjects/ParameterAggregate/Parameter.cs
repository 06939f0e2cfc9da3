/*
 * Groups the list outputs gathered for one parameter identifier, where each output is tied to a
 * node.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class Parameter : ValueObjectBase<Parameter, IParameter>, IParameter
{
    public IParameterId Id { get; set; } = default!;

    public IReadOnlyList<IListParameterOutput> ParameterValues { get; set; } = default!;
}
