namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Signed integer value with two bytes (16 bits), with unit.
/// </summary>
public interface IShortValue : IScalarValue<short>, IEquatable<IShortValue>
{
}
