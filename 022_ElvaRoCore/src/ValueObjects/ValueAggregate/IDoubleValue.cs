namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Double value (64 bits), with unit.
/// </summary>
public interface IDoubleValue : IScalarValue<double>, IEquatable<IDoubleValue>
{
}
