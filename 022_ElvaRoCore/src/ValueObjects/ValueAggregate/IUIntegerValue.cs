namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Unsigned integer value with four bytes (32 bits), with unit.
/// </summary>
public interface IUIntegerValue : IScalarValue<uint>, IEquatable<IUIntegerValue>
{
}
