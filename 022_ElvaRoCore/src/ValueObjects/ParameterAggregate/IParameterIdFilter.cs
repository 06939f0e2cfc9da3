/*
 * List filter that selects one parameter by its identifier.
 */
namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public interface IParameterIdFilter : IListParameterFilter, IEquatable<IParameterIdFilter>
{
    public IParameterId ParameterId { get; }
}
