namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Signed integer value with eight bytes (64 bits), with unit.
/// </summary>
public interface ILongValue : IScalarValue<long>, IEquatable<ILongValue>
{
}
