using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class ListParameterInput : ValueObjectBase<ListParameterInput, IListParameterInput>, IListParameterInput
{
    public IReadOnlyList<IListParameterFilter>? ParameterFilters { get; set; }

    public NodeAggregate.INodeId? NodeId { get; set; }
}

public static class ListParameterInputExtensions
{
    // Check if we have broadcast reads and writes
    public static bool HasBroadcast(this IEnumerable<IListParameterInput> self)
    {
        // A null sequence throws, while null entries inside it count as broadcast.
        ArgumentNullException.ThrowIfNull(self);

        // If there's at least one request with no node ID then we have at least one broadcast read
        return self.Any(lpi => lpi?.NodeId == null);
    }
}
