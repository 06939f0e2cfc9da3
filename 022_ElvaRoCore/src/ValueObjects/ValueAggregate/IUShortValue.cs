namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Unsigned integer value with two bytes (16 bits), with unit.
/// </summary>
public interface IUShortValue : IScalarValue<ushort>, IEquatable<IUShortValue>
{
}
