/*
 * List filter by policy flags, where the flags may be null.
 */
namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public interface IPolicyFlagsFilter : IListParameterFilter, IEquatable<IPolicyFlagsFilter>
{
    public PolicyFlags? PolicyFlags { get; }
}
