/*
 * Base filter for listing parameters, with a settable node that may be null.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public interface IListParameterFilter : IEquatable<IListParameterFilter>
{
    public INode? Node { get; set; }
}
