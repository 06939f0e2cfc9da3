namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Unsigned integer value with eight bytes (64 bits), with unit.
/// </summary>
public interface IULongValue : IScalarValue<ulong>, IEquatable<IULongValue>
{
}
