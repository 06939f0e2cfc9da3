namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

/// <summary>
/// Selects parameters by mapping group key.
/// </summary>
public interface IGroupIdFilter : IListParameterFilter, IEquatable<IGroupIdFilter>
{
    /// <summary>
    /// The key of the group (from parameter mapping) that a parameter belongs to.
    /// </summary>
    public string GroupId { get; }
}
