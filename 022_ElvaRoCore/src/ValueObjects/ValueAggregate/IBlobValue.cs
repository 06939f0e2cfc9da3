namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Binary large object (BLOB) value.
/// </summary>
public interface IBlobValue : IValue, IEquatable<IBlobValue>
{
    /// <summary>
    /// Value.
    /// </summary>
    byte[] Value { get; }
}
