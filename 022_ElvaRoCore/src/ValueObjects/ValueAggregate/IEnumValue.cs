namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Enumeration value.
/// </summary>
public interface IEnumValue : IValue, IEquatable<IEnumValue>
{
    /// <summary>
    /// Value.
    /// </summary>
    long Value { get; }
}
