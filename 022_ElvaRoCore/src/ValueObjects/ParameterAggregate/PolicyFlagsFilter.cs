/*
 * List parameter filter that matches policy flags, where both the flags and the node may be null.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class PolicyFlagsFilter : ValueObjectBase<PolicyFlagsFilter, IPolicyFlagsFilter, IListParameterFilter>, IPolicyFlagsFilter
{
    public PolicyFlags? PolicyFlags { get; set; }

    public INode? Node { get; set; }
}
