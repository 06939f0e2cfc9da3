using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate
{
    public interface IListParameterInput : IEquatable<IListParameterInput>
    {
        /// <summary>
        /// Gets the filter for properties that the parameter shall be read according to.
        /// An empty filter will return the default set of properties.
        /// </summary>
        public IReadOnlyList<IListParameterFilter> ParameterFilters { get; }
        /// <summary>
        /// Target node for the listed filters.
        /// </summary>
        public INodeId NodeId { get; }
    }
}
