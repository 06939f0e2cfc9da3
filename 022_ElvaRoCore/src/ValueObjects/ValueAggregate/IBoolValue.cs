namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Boolean value.
/// </summary>
public interface IBoolValue : IValue, IEquatable<IBoolValue>
{
    /// <summary>
    /// Value.
    /// </summary>
    bool Value { get; }
}
