namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Unsigned integer value with one byte (8 bits), with unit.
/// </summary>
public interface IByteValue : IScalarValue<byte>, IEquatable<IByteValue>
{
}
