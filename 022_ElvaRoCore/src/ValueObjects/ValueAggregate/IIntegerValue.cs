namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Signed integer value with four bytes (32 bits), with unit.
/// </summary>
public interface IIntegerValue : IScalarValue<int>, IEquatable<IIntegerValue>
{
}
