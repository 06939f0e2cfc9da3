namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Signed integer value with one byte (8 bits), with unit.
/// </summary>
public interface ISByteValue : IScalarValue<sbyte>, IEquatable<ISByteValue>
{
}
