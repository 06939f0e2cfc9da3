namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Float value (32 bits), with unit.
/// </summary>
public interface IFloatValue : IScalarValue<float>, IEquatable<IFloatValue>
{
}
